/*
 * Holds the player's health, resistances and hit feedback. A trap hitbox entering the trigger
 * leads to TakeDamage, which scales the damage by resistance and lets GameEvents adjust it. It
 * then lowers health through Damage, plays particles and sounds, and hands over to OnPlayerDead at
 * zero. Two bars show health: healthBar follows it at once, while damageBar lags and slides down
 * after a quiet period, or serves as an adrenaline buffer that absorbs damage first. Static run
 * counters are reset in Start and reported to SLManager in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Traps;

public class Player : MonoBehaviour {
	private const float DAMAGE_SHOW_TIME = 2f;
	/// <summary>
	/// UpdateDamageBar advances its lerp by deltaTime / 0.3, so the lagging bar reaches health in
	/// roughly 0.3 seconds.
	/// </summary>
	private const float DAMAGE_HIDE_TIME = 0.3f; //minimal time to hide, in 1 sec. => 0.3f

	public static Player Instance { get; private set; }

	public float health;
	public float maxHealth = 100f;

	public AnimationCurve resistCurve;

	public Slider healthBar;
	public Slider damageBar;

	public Animator animator;
	public SkinnedMeshRenderer playerSkin;
	public ParticleSystem bleedingEffect;
	public ParticleSystem thermalEffect;
	public ParticleSystem electricalEffects;
	public ParticleSystem chemicalEffect;

	public AudioClip bleedingSound;
	public AudioClip thermalSound;
	public AudioClip electricalSound;
	public AudioClip chemicalSound;
	public AudioClip[] painSounds;
	public AudioClip[] deathSound;

	public PlayerRagdollControl ragdoll;

	public Image playerImage;
	public Image damageBarImage;
	public Sprite playerIcon;
	public Sprite deadPlayerIcon;
	public Sprite damageBarSprite;
	public Sprite adrenalinSprite;

	[SerializeField]
	private float[] resists;
	/// <summary>
	/// Compared in Update with the current state of animator layer 1, so DamageTaken is cleared as
	/// soon as the hit state has been entered.
	/// </summary>
	private int damageState = Animator.StringToHash("DamageLayer.DamageState");
	private int damageTaken = Animator.StringToHash("DamageTaken");
	private float damageTime;
	private AudioSource audioSource;
	private Collider hitBox;
	private AnimatorStateInfo currentState;
	private bool adrenaline;

	private int invulnerability; //que для инвулнерабилити

	public bool IsAdrenalin = false;

	//static fields to use them on game end:
	public static float damageCounter;
	public static int cleanDistance;
	public static bool cheatUsed;
	private static int _trapsDefused;
	/// <summary>
	/// The setter reports exactly 1 to SLManager per assignment, whatever value is assigned, so the
	/// counts agree only when the property is incremented by one.
	/// </summary>
	public static int trapsDefused {
		get { return _trapsDefused; }
		set
		{
			_trapsDefused = value;
			SLManager.AddDefusedTrapCount(1); //calls one by one
		}
	}

	/// <summary>
	/// invulnerability is a counter: each true adds 1 and each false subtracts 1, so overlapping
	/// sources keep the player invulnerable until every one has released.
	/// </summary>
	public bool IsInvulnerable {
		get {
			return invulnerability > 0;
		}
		set {
			invulnerability += value ? 1 : -1;
		}
	}

	public bool HitBoxEnabled
	{
		get { return hitBox.enabled; }
		set { hitBox.enabled = value; }
	}
	public void Awake() {
		Instance = this;
		audioSource = GetComponent<AudioSource>();
		hitBox = GetComponent<Collider>();
	}

	public void Start() {
		//get info about equiped wear to set resists
		Wearable wear = Inventory.GetEquipedWearable();
		if (wear != null) {
			playerSkin.sharedMesh = wear.Mesh;
			playerSkin.sharedMaterial = wear.Material;
		}
		else
			wear = new Wearable();
		if (Inventory.equipedOutfit != null)
		{
			playerSkin.sharedMesh = Inventory.equipedOutfit.Mesh;
			playerSkin.sharedMaterial = Inventory.equipedOutfit.Material;
		}
		
		// The order must match DamageType values, because TakeDamage, Buff and Debuff index this
		// array with (int)type.
		resists = new float[4] {
			wear.physicalResist,	//Physical
			wear.thermalResist,		//Thermal
			wear.electricalResist,	//Electrical
			wear.chemicalResist		//Chemical
		};

		health = maxHealth;

		healthBar.maxValue = health;
		healthBar.value = health;

		damageBar.maxValue = health;
		damageBar.value = health;

		// These are static, so they are reset here for every new level.
		damageCounter = 0f;
		cleanDistance = 0;
		_trapsDefused = 0;
		cheatUsed = false;

		// Applies the current speed now; later changes arrive through IncreaseSpeed.
		OnIncreaseSpeed(LevelInfo.speed);
		GameEvents.Pause += OnPause;
		GameEvents.IncreaseSpeed += OnIncreaseSpeed;
		GameEvents.PlayerRevived += OnPlayerRevived;
	}

	public void Update() {
		currentState = animator.GetCurrentAnimatorStateInfo(1);
		if (currentState.fullPathHash == damageState) {
			animator.SetBool(damageTaken, false);
		}
		// damageTime of 0 means no bar update is pending. Two seconds after the last hit, the
		// lagging damageBar animates down to health once.
		if (damageTime != 0f && Time.time - damageTime >= DAMAGE_SHOW_TIME) {
			StartCoroutine(UpdateDamageBar());
			damageTime = 0f;
		}
	}

	public void OnTriggerEnter(Collider col) {
		if (col.tag == "TrapHitBox") {
			Trap t = col.transform.parent.GetComponent<Trap>();
			// When OnPlayerEvasion returns true the hit is ignored. Otherwise the trap's defused
			// flag is passed by ref so it gets cleared, and Trap.Update will not count that trap
			// as defused.
			if (!GameEvents.OnPlayerEvasion())
				this.TakeDamage(t.damageType, t.damage,ref t.defused);
		}
	}

	public void TakeDamage(DamageType type, float damage) {
		// Health is clamped to exactly 0 on death, so further hits are ignored.
		if (health == 0)
			return;
		float resist = this.resists[(int)type];
		float rate = resistCurve.Evaluate(resist);
		// The factor equals 1 / (1 + rate·resist). For example, resist 0.5 with a curve value of 2
		// gives 1/(1+1) = 0.5, halving the damage, and resist 0 leaves the damage unchanged.
		float factor = (1f - rate * resist / (1f + rate * resist));
		damage *= factor;
		damage = GameEvents.OnPlayerTakeDamage(type, ref damage);

		// The hit animation flag is set even when invulnerability or a zero result skips the
		// health change below.
		animator.SetBool(damageTaken, true);
		if (IsInvulnerable || damage == 0)
			return;

		damageTime = Time.time;

		Damage(damage);
		int meterPosition = (LevelInfo.gameMode == GameMode.Normal) ?
							LevelGenerator.meterCount :
							EndlessGenerator.meterCount;

		// cleanDistance stays 0 until the first real damage, which records the current meter count
		// as the distance covered without damage.
		if (cleanDistance == 0)
		{
			cleanDistance = meterPosition; //first damage
			SLManager.SetDistanceWithoutDamage(cleanDistance);
		}

		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
		emitParams.startLifetime = 0.5f;

		switch (type) {
			case DamageType.Physical:
				bleedingEffect.Emit(emitParams, 8);
				// Sounds play only while the source is idle, so rapid hits don't stack clips. The
				// pain clip is skipped once health is gone, and painSounds needs at least three
				// entries.
				if (!audioSource.isPlaying) {
					audioSource.PlayOneShot(bleedingSound);
					if (health > 0)
						audioSource.PlayOneShot(painSounds[Random.Range(0, 3)]);
				}
				break;
			case DamageType.Thermal:
				thermalEffect.Emit(emitParams, 8);
				if (!audioSource.isPlaying) {
					audioSource.PlayOneShot(thermalSound);
					if (health > 0)
						audioSource.PlayOneShot(painSounds[Random.Range(0, 3)]);
				}
				break;
			case DamageType.Electrical:
				electricalEffects.Emit(emitParams, 15);
				if (!audioSource.isPlaying) {
					audioSource.PlayOneShot(electricalSound);
					if (health > 0)
						audioSource.PlayOneShot(painSounds[Random.Range(0, 3)]);
				}
				break;
			case DamageType.Chemical:
				chemicalEffect.Emit(emitParams, 10);
				if (!audioSource.isPlaying) {
					audioSource.PlayOneShot(chemicalSound);
					if (health > 0)
						audioSource.PlayOneShot(painSounds[Random.Range(0, 3)]);
				}
				break;
		}

		if (health <= 0) {
			health = 0;
			OnPlayerDead();
		}
	}

	public void TakeDamage(DamageType type, float dmg, ref bool defused) {
		TakeDamage(type, dmg);
		if (defused)
			defused = false;
	}

	private void OnPlayerDead() {
		GameEvents.OnPlayerDead();

		audioSource.PlayOneShot(deathSound[Random.Range(0,3)]);

		hitBox.enabled = false;
		animator.enabled = false;

		playerImage.sprite = deadPlayerIcon;
		// Blend is read after the animator is disabled, but it still holds the last speed; the
		// ragdoll scales its push by it.
		PlayerRagdollControl.speed = animator.GetFloat("Blend");
		ragdoll.EnableRagdoll();
	}

	private void OnPlayerRevived()
	{
		hitBox.enabled = true;
		animator.enabled = true;
		playerImage.sprite = playerIcon;
	}

	/// <summary>
	/// With adrenaline on, the gap between damageBar and health absorbs hits first. Example: health
	/// 40, bar 100, hit 30: the bar drops to 70 and health is unchanged. Then a hit of 50 would
	/// leave 20, not above 40, so adrenaline ends, the bar drops the 30-point gap to 40, and the
	/// remaining 20 recurses onto health, leaving 20.
	/// </summary>
	public void Damage(float amount) {
		if (IsAdrenalin) {
			if (damageBar.value == health) {
				Adrenalin(false);
				Damage(amount);
			} else {
				float damageValue = damageBar.value - amount;
				if (damageValue > health) {
					damageBar.value -= amount;
					// Resetting damageTime stops Update from sliding the buffer bar down to
					// health.
					damageTime = 0f;
				} else {
					Adrenalin(false);
					float damageDif = (damageBar.value - healthBar.value);
					damageBar.value -= damageDif;
					Damage(amount - damageDif);
				}
			}
		} else {
			health -= amount;
			healthBar.value = health;
			// damageCounter only counts damage that reached health, not damage absorbed by
			// adrenaline.
			damageCounter += amount;
		}
	}

	public void Heal(float amount) {
		health += amount;
		if (health > maxHealth)
			health = maxHealth;
		healthBar.value = health;
		// Outside adrenaline, the lagging bar is raised so it never sits below health.
		if (!IsAdrenalin && damageBar.value < health)
			damageBar.value = health;
	}

	private IEnumerator UpdateDamageBar() {
		float t = 0f;
		float from = damageBar.value;
		float to = healthBar.value;
		// The loop runs past 1 so the final frame lands exactly on the target; Mathf.Lerp clamps
		// t.
		while (t < 1.1f) {
			t += Time.deltaTime / DAMAGE_HIDE_TIME;
			damageBar.value = Mathf.Lerp(from, to, t);
			yield return new WaitForEndOfFrame();
		}
	}

	private void OnPause(bool pause, Transform t) {
		// Disabling the component also halts Update, so the damage-bar timer doesn't fire while
		// paused.
		this.enabled = !pause;
		animator.speed = pause ? 0 : 1;
	}

	private void OnIncreaseSpeed(float speed) {
		animator.SetFloat("Blend", speed);
	}

	public void Buff(float phys, float therm, float elec, float chem) {
		resists[(int)DamageType.Physical] += phys;
		resists[(int)DamageType.Thermal] += therm;
		resists[(int)DamageType.Electrical] += elec;
		resists[(int)DamageType.Chemical] += chem;
	}

	public void Debuff(float phys, float therm, float elec, float chem) {
		resists[(int)DamageType.Physical] -= phys;
		resists[(int)DamageType.Thermal] -= therm;
		resists[(int)DamageType.Electrical] -= elec;
		resists[(int)DamageType.Chemical] -= chem;
	}

	public void Adrenalin(bool inject) {
		if (inject) {
			// A fixed 100 is used here, not maxHealth; Damage treats the space above health as the
			// buffer.
			damageBar.value = 100f;
			damageBarImage.sprite = adrenalinSprite;
		} else {
			damageBarImage.sprite = damageBarSprite;
		}
		IsAdrenalin = inject;
	}

	//Scene destroyed => level completed BUT physical damage might be = 0
	public void OnDestroy() {
		GameEvents.Pause -= OnPause;
		GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
		GameEvents.PlayerRevived -= OnPlayerRevived;
		if (SLManager.dataLoaded)
		{
			SLManager.AddRecivedDamage((int)damageCounter); //here damageCounter still count damage
			int meterPosition = (LevelInfo.gameMode == GameMode.Normal) ?
							LevelGenerator.meterCount :
							EndlessGenerator.meterCount;
			// A player never damaged is reported the whole distance. Otherwise 0 is sent, as the
			// first-hit distance was already reported in TakeDamage.
			SLManager.SetDistanceWithoutDamage(cleanDistance==0? meterPosition : 0);
		}

		Instance = null;
	}
}
