/// <summary>
/// Holds forty achievement identifiers as string constants. Each field is named achievement_ plus
/// the lower-case form of the part of its value after ACHIEVEMENT_ID_, and a double underscore in
/// the name stands for _GOLD in the value. Ten of them are gold variants, and each has a plain
/// counterpart with the same stem, such as achievement_breakdown and achievement_breakdown__gold.
/// Because they are const, the values are copied into every call site at compile time, so changing
/// one means rebuilding the code that uses it. The fields follow no grouping, so find a pair by
/// name rather than by position.
/// </summary>
public static class GooglePlayServicesIds
{
	public const string achievement_hot_as_hell = "ACHIEVEMENT_ID_HOT_AS_HELL";
	public const string achievement_a_bunch_of_picklocks = "ACHIEVEMENT_ID_A_BUNCH_OF_PICKLOCKS";
	public const string achievement_mend_wounds_not_my_call = "ACHIEVEMENT_ID_MEND_WOUNDS_NOT_MY_CALL";
	public const string achievement_there_is_no_such_thing_as_difficult_lock_for_me = "ACHIEVEMENT_ID_THERE_IS_NO_SUCH_THING_AS_DIFFICULT_LOCK_FOR_ME";
	public const string achievement_you_can_never_have_too_many_picklocks = "ACHIEVEMENT_ID_YOU_CAN_NEVER_HAVE_TOO_MANY_PICKLOCKS";
	public const string achievement_dirty_but_free = "ACHIEVEMENT_ID_DIRTY_BUT_FREE";
	public const string achievement_gotta_find_em_all = "ACHIEVEMENT_ID_GOTTA_FIND_EM_ALL";
	public const string achievement_finally_the_fresh_air = "ACHIEVEMENT_ID_FINALLY_THE_FRESH_AIR";
	public const string achievement_masterpiece = "ACHIEVEMENT_ID_MASTERPIECE";
	public const string achievement_dirty_but_free__gold = "ACHIEVEMENT_ID_DIRTY_BUT_FREE_GOLD";
	public const string achievement_breakdown__gold = "ACHIEVEMENT_ID_BREAKDOWN_GOLD";
	public const string achievement_the_beginning_of_the_way = "ACHIEVEMENT_ID_THE_BEGINNING_OF_THE_WAY";
	public const string achievement_freedom__gold = "ACHIEVEMENT_ID_FREEDOM_GOLD";
	public const string achievement_finally_the_fresh_air__gold = "ACHIEVEMENT_ID_FINALLY_THE_FRESH_AIR_GOLD";
	public const string achievement_safecracker_master = "ACHIEVEMENT_ID_SAFECRACKER_MASTER";
	public const string achievement_ill_never_be_a_miner__gold = "ACHIEVEMENT_ID_ILL_NEVER_BE_A_MINER_GOLD";
	public const string achievement_picklocks_is_the_staff_of_life = "ACHIEVEMENT_ID_PICKLOCKS_IS_THE_STAFF_OF_LIFE";
	public const string achievement_engine_oil_for_burning_heart__gold = "ACHIEVEMENT_ID_ENGINE_OIL_FOR_BURNING_HEART_GOLD";
	public const string achievement_challenge_accepted = "ACHIEVEMENT_ID_CHALLENGE_ACCEPTED";
	public const string achievement_hot_as_hell__gold = "ACHIEVEMENT_ID_HOT_AS_HELL_GOLD";
	public const string achievement_hard_run = "ACHIEVEMENT_ID_HARD_RUN";
	public const string achievement_mend_wounds_not_my_call__gold = "ACHIEVEMENT_ID_MEND_WOUNDS_NOT_MY_CALL_GOLD";
	public const string achievement_ruined__gold = "ACHIEVEMENT_ID_RUINED_GOLD";
	public const string achievement_travel_light = "ACHIEVEMENT_ID_TRAVEL_LIGHT";
	public const string achievement_breakdown = "ACHIEVEMENT_ID_BREAKDOWN";
	public const string achievement_freedom = "ACHIEVEMENT_ID_FREEDOM";
	public const string achievement_engine_oil_for_burning_heart = "ACHIEVEMENT_ID_ENGINE_OIL_FOR_BURNING_HEART";
	public const string achievement_ill_never_be_a_miner = "ACHIEVEMENT_ID_ILL_NEVER_BE_A_MINER";
	public const string achievement_nice_buisiness = "ACHIEVEMENT_ID_NICE_BUISINESS";
	public const string achievement_and_why_do_we_need_the_keys = "ACHIEVEMENT_ID_AND_WHY_DO_WE_NEED_THE_KEYS";
	public const string achievement_scramble = "ACHIEVEMENT_ID_SCRAMBLE";
	public const string achievement_the_beginning_of_the_way__gold = "ACHIEVEMENT_ID_THE_BEGINNING_OF_THE_WAY_GOLD";
	public const string achievement_ruined = "ACHIEVEMENT_ID_RUINED";
	public const string achievement_sweat_on_my_shirt = "ACHIEVEMENT_ID_SWEAT_ON_MY_SHIRT";
	public const string achievement_going_for_a_walk = "ACHIEVEMENT_ID_GOING_FOR_A_WALK";
	public const string achievement_cardio = "ACHIEVEMENT_ID_CARDIO";
	public const string achievement_nothing_can_stop_me = "ACHIEVEMENT_ID_NOTHING_CAN_STOP_ME";
	public const string achievement_easy_as_pie = "ACHIEVEMENT_ID_EASY_AS_PIE";
	public const string achievement_somebody_call_a_taxi = "ACHIEVEMENT_ID_SOMEBODY_CALL_A_TAXI";
	public const string achievement_run_baby_run = "ACHIEVEMENT_ID_RUN_BABY_RUN";

}
