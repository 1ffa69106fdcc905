/*
 * Runs endless mode. Start lays out three rooms, and Update then appends a random room with random
 * traps each time the last room scrolls in. Update also turns the distance scrolled into meters,
 * spawns a flying picklock at random meter intervals and raises speed with time. When the player
 * dies, case and picklock bonuses are worked out from the static counters. OnDestroy writes the
 * distance, the record and those bonuses to saved progress.
 */
using UnityEngine;
using System.Linq;
using System.Globalization;
using Utilities;
using Random = UnityEngine.Random;

public class EndlessGenerator : BaseGenerator
{
    /// <summary>
    /// Picklock spawn interval bounds in meters before scaling. Start divides both by the zone's
    /// curve value, so a curve value of 2 gives a window of 24 to 48 meters.
    /// </summary>
    private const int PICKLOCK_INTERVAL_MAX = 96;
    private const int PICKLOCK_INTERVAL_MIN = 48;
    /// <summary>
    /// Speed gained per unit of the base class's time, added to the start speed until speed reaches
    /// 25.
    /// </summary>
    private const float SPEED_FACTOR = 0.1f;
    /// <summary>
    /// Fraction of collected picklocks paid out as a bonus on death; 0.4 turns 7 picklocks into a
    /// bonus of 3.
    /// </summary>
    private const float PICKLOCK_BONUS_PERCENT = 0.4f;
    /// <summary>
    /// Meters per reward case, before dividing by the zone's curve value.
    /// </summary>
    private const int CASE_BONUS_DISTANCE = 270;

    /// <summary>
    /// Prefab instantiated each time the meter counter reaches the current spawn threshold.
    /// </summary>
    public FlyingPicklock     picklock;
    /// <summary>
    /// When set, Start overrides trap chances and cooldowns from the loaded level data.
    /// </summary>
    public bool               fromFile;
    public AnimationCurve     picklockIntervalCurve;
    public Background         background;

    public float distance;

    /// <summary>
    /// Meters since the last picklock, the meter count at which the next one spawns, and the
    /// current spawn window.
    /// </summary>
    public int
        picklockMeterCounter,
        picklockMeterSpawn,
        picklockIntervalMax, 
        picklockIntervalMin;

    /// <summary>
    /// Run results. They are static, so they outlive any instance and are zeroed only by
    /// ResetResults in Start.
    /// </summary>
    public static int
        meterCount,
        picklockCount,
        picklockBonus,
        caseCount;    
    
    private void ResetResults()
    {
        meterCount = 0;
        picklockCount = 0;
        picklockBonus = 0;
        caseCount = 0;
    }

    protected override void Awake()
    {
        base.Awake();
        if (data.gameMode != GameMode.Endless)
        {
            // Clearing active makes OnDestroy skip saving results when this generator is not in
            // use.
            enabled = active = false;
            return;
        }
    }

    protected override void Start()
    {
        base.Start();
        speed = data.startSpeed; // Установка начальной скорости перемещения

        // Загружаем уровень из файла
        if (fromFile == true)
        {
            // Устанавливаем шанс появления каждого типа ловушки в 0
            for (int i = 0; i < data._trapPrefabs.Count; i++)
            {
                data._trapPrefabs[i].trap.chance = 0;
            }

            // Each data line holds a trap index, a chance parsed with invariant culture and a
            // cooldown flag, separated by spaces. Traps not listed keep a chance of zero.
            for (int i = 0; i < data.levelData.Length; i++)
            {
                string[] roomTraps = data.levelData[i].Split(' ');
                int trapId = int.Parse(roomTraps[0]);
                float chance = float.Parse(roomTraps[1], CultureInfo.InvariantCulture);
                bool hasCooldown = bool.Parse(roomTraps[2]);

                Traps.Trap trapPrefab = data._trapPrefabs[trapId].trap;
                trapPrefab.chance = chance;
                trapPrefab.hasCooldown = hasCooldown;
            }
        }

        // Создаём экран перед стартом уровня из 3х комнат
        for (int i = 0; i < 3; i++)
        {
            // Выбираем рандомный префаб комнаты
            int randomRoomId = Random.Range(0, data._roomPrefabs.Count);
            Prefab roomPrefab = data._roomPrefabs[randomRoomId];

            // По умолчанию позиция комнат: x +50; y = 0; z = 0
            Vector3 pos = new Vector3(i * 50, 0, 0);
            // Rooms are 50 units wide and placed at x 0, 50 and 100, so they touch.
            Room room = CreateRoom(roomPrefab, pos);
            rooms.Add(room);

            // The first room gets no traps, leaving the start clear.
            if (i > 0)
                GenerateTraps(room);
        }

        // The divisor is the curve at the zone index, so a larger value shortens intervals.
        // Random.Range with ints excludes the max, so with min 24 and max 48 the next picklock
        // comes after 24 to 47 meters.
        picklockIntervalMax = Mathf.RoundToInt(PICKLOCK_INTERVAL_MAX / picklockIntervalCurve.Evaluate((int)data.zone));
        picklockIntervalMin = Mathf.RoundToInt(PICKLOCK_INTERVAL_MIN / picklockIntervalCurve.Evaluate((int)data.zone));
        picklockMeterSpawn = Random.Range(picklockIntervalMin, picklockIntervalMax);

        ResetResults();
       

        // Both handlers are removed again in OnDestroy.
        GameEvents.PlayerDead += OnPlayerDead;
        GameEvents.PlayerRevived += OnPlayerRevived;
    }

    protected override void Update()
    {
        // Дистанция = Положение последней комнаты    
        Transform lastRoom = rooms.Last().transform;
        // The last room's x is sampled before base.Update moves the rooms, so the difference
        // afterwards is this frame's travel.
        float prev = lastRoom.position.x;

        base.Update(); // Смена комнат

        // После перемещения новая дистанция вложения и сохранение в дистанцию
        distance += prev - lastRoom.position.x;

        // One room width of 50 units gives 12 meters, and any fraction of a meter carries over in
        // distance.
        int updMeters = (int)(distance / 4.16666651f); // 100 метров = 416.666 = 25 комн.
        if(updMeters > meterCount)
        {
            // Adds only the newly crossed meters, so a frame that crosses several still counts
            // each one toward the picklock threshold.
            picklockMeterCounter += updMeters - meterCount;
            meterCount = updMeters;

            GameEvents.OnDistanceChange(meterCount);
            
            if (picklockMeterCounter >= picklockMeterSpawn)
            {
                Instantiate(picklock);
                picklockMeterCounter = 0;
                picklockMeterSpawn = Random.Range(picklockIntervalMin, picklockIntervalMax);
            }                
        }

        // Ставим ограничение по скорости
        if (speed < 25)
        {
            // Speed is recomputed from the start value rather than incremented: a start speed of
            // 10 at time 50 gives 15. The check runs before the assignment, so the last value may
            // pass 25 slightly and then stays fixed.
            float dSpeed = time * SPEED_FACTOR;
            speed = data.startSpeed + dSpeed;   
        }

        // Отправка скорости Рику
        GameEvents.OnIncreaseSpeed(speed);

        // Sampled again after base.Update so the spawn check sees the moved position.
        prev = lastRoom.position.x;

        // При позиция последней комнаты меньше либо равна 25 ->
        // Внешнее перемещение комнат закончилось
        if (prev <= 25)
        {
            // Once the last room has moved to x 25 or less, one room is dropped and a random one
            // is placed 50 units to its right, keeping the strip gapless. With rooms starting at
            // 0, 50 and 100, this first happens after 75 units of travel.
            RemoveRoom();

            // Создаём новую комнату
            int randomRoomId = Random.Range(0, data._roomPrefabs.Count);
            Prefab roomPrefab = data._roomPrefabs[randomRoomId];
            
            Vector3 pos = lastRoom.position + Vector3.right * 50;
            Room room = CreateRoom(roomPrefab, pos);
            rooms.Add(room);

            GenerateTraps(room);
        }
    }

    /// <summary>
    /// Places up to six traps in two lanes along the room: left for bottom traps and right for top
    /// traps, each a running offset from 0 to 50. A trap takes twice its radius, and its center
    /// sits at the offset minus 25, so local x spans -25 to 25.
    /// </summary>
    protected override void GenerateTraps(Room room)
    {
        int trapCount = 0;
        float size = 25;

        float left = 0;
        float right = 0;

        while (true)
        {
            if (trapCount == 6 || right >= 50 || left >= 50)
                break;

            // Выбор ловушки по шансу появления
            float rand = Utilities.Random.GetRandom();
            TrapPrefab[] hasChance = data._trapPrefabs.Where(p => p.trap.chance >= rand).ToArray();

            if (hasChance.Count() > 0)
            {
                // One trap is picked uniformly among all whose chance is at least the roll, so a
                // higher chance makes a trap eligible in more rolls. The following check ends
                // placement for the whole room if the pick would push either lane past 50,
                // whichever lane it uses.
                TrapPrefab trapPrefab = hasChance[Random.Range(0, hasChance.Count())];

                // Отмена создания ловушки если локация уже занята
                if (right + trapPrefab.trap.radius * 2 > 50 || left + trapPrefab.trap.radius * 2 > 50)
                    return;

                Traps.Trap trap = CreateTrap(room, trapPrefab);
                Vector3 pos = Vector3.zero;

                switch (trap.yAxis)
                {
                    // With left at 0 and radius 3, the center lands at x -22 and left moves to 6.
                    case Traps.YAxis.Bottom:
                        left += trap.radius;
                        pos = new Vector3(left - size, 0);

                        left += trap.radius;
                        break;
                    case Traps.YAxis.Top:
                        right += trap.radius;
                        pos = new Vector3(right - size, 10);

                        right += trap.radius;
                        break;
                    // Fill spans both lanes: both jump to the further one, then advance by the
                    // diameter. Left 10, right 4 and radius 5 give a center x of -10 and leave
                    // both lanes at 20.
                    case Traps.YAxis.Fill:
                        left = right = Mathf.Max(left, right);
                        left = right = right + trap.radius;

                        // Fill keeps the prefab's own local y, while bottom traps sit at y 0 and
                        // top traps at y 10.
                        pos = new Vector3(left - size, trapPrefab.transform.localPosition.y);
                        left = right = right + trap.radius;

                        break;
                }

                trap.transform.localPosition = pos;
                trapCount++;
            }
            else
            {
                // With no eligible trap, both lanes advance by step, leaving a gap and moving
                // toward the loop's exit.
                left += step;
                right += step;
            }
        }
    }

    protected override void OnPause(bool pause, Transform t)
    {
        // Pausing reaches the base only in endless mode.
        if (data.gameMode != GameMode.Endless)
            return;

        base.OnPause(pause, t);
    }

    private void OnPlayerDead()
    {
        // Stops scrolling and meter counting until a revive re-enables the component.
        enabled = false;
        background.Stop();

        // Если рик не смог восстановить свои хиты:
        CalculateBonus();
        // Bonuses are computed before SLManager.Die so OnDestroy has them ready. After a revive
        // and a second death, they are recomputed from the counters.
        SLManager.Die();
    }

    private void OnPlayerRevived()
    {
        enabled = true;
        background.Play();
    }

    private void CalculateBonus()
    {
        // Meters per case scale inversely with the zone's curve value: a value of 1.5 gives 180,
        // so 400 meters earn 2 cases. Below one interval, caseCount keeps its reset value of 0.
        int meterInterval = Mathf.RoundToInt(CASE_BONUS_DISTANCE / picklockIntervalCurve.Evaluate((int)data.zone));
        int picklockBonusPercent = Mathf.RoundToInt(PICKLOCK_BONUS_PERCENT / picklockIntervalCurve.Evaluate((int)data.zone));

        if (meterCount >= meterInterval)
        {          
            caseCount = meterCount / meterInterval;            
        }

        picklockBonus = Mathf.RoundToInt(picklockCount * PICKLOCK_BONUS_PERCENT);
    }

    // Добавление полётных метров
    // Установка рекорда в журнал
    private void OnDestroy()
    {
        // Unsubscribing runs even for inactive generators, before the active guard.
        GameEvents.PlayerDead -= OnPlayerDead;
        GameEvents.PlayerRevived -= OnPlayerRevived;
        GameEvents.Pause -= OnPause;
        if (!active)
            return;

        // Results are written once, when the generator is destroyed. The record is replaced only
        // when it is strictly beaten, and the -1 default lets any first run count.
        SLManager.AddOverallDistance(meterCount);

        // Если текущий рекорд пользователя больше метров не поставить рекорд
        if (SLManager.GetRecordDistance((int)data.zone, -1) < meterCount)
            SLManager.SetRecordDistance((int)data.zone, meterCount);

        // Bonus picklocks are added both to the balance and to the collected total.
        if(picklockBonus > 0)
        {
            SLManager.AddPicklocks(picklockBonus);
            SLManager.AddCollectedPicklocks(picklockBonus);
        }

        if(caseCount > 0)
            SLManager.SetCase((int)LevelInfo.zone, caseCount);
    }
}
