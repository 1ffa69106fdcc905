using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using Traps;
using Utilities;

public class LevelGenerator : BaseGenerator
{
    public int roomId;
    public int roomCount;
    public bool test;

    public Slider              progressBar;
    public Text                progressText;
    public float               distance;
    public Background          background;

    public static int meterCount;
    public static Status status;
    
    private bool finish;
    private bool isLoaded;

    protected override void Awake()
    {
        base.Awake();

        if (data.gameMode != GameMode.Normal)
        {
            enabled = active = false;
            progressBar.gameObject.SetActive(false);
            return;
        }
    }

    protected override void Start()
    {        
        base.Start();
        speed = data.startSpeed; // Установка начальной скорости перемещения
        roomCount = data.levelData.Length;

        // Создаётся уровень с заранее созданной структурой в Resource/Level_[ZoneType]_[LevelNumber]
        if (test == false)
        {
            // Create rooms based on Level structure
            rooms = Load(3);
            roomId = 3;

            meterCount = 0;

            GameEvents.PlayerDead += OnPlayerDead;
            GameEvents.PlayerRevived += OnPlayerRevived;
        }
        // Создаётся весь уровень сразу
        else
        {
            rooms = Load(roomCount);
        }
    }

    protected override void Update()
    {
        if (finish == true)
            return;

        if (test == true)
        {
            GameEvents.OnIncreaseSpeed(speed);           
            enabled = false;
            return;
        }
        
        // Дистанция = Положение последней комнаты    
        Transform lastRoom = rooms.Last().transform;
        float prev = lastRoom.position.x;

        base.Update(); // Смена комнат

        // Отправка скорости Рику
        GameEvents.OnIncreaseSpeed(speed);

        // После перемещения новая дистанция вложения и сохранение в дистанцию
        distance += prev - lastRoom.position.x;

        int updMeters = (int)(distance / 4.16666651f); // 100 метров = 416.666 = 25 комн.
        if (updMeters > meterCount)
        {
            meterCount = updMeters;

            // progressBar делается от 0 до 1, соответственно если уровень дошёл до 
            // 50 метров, то: 50 / (roomCount * 12)
            progressBar.value = meterCount / (roomCount * 12f);
            progressText.text = string.Format("{0} %", (int)(progressBar.value *  100));
        }
        
        prev = lastRoom.position.x;

        // При позиция последней комнаты меньше либо равна 25 ->
        // Внешнее перемещение комнат закончилось
        if (prev <= 25)
        {
            RemoveRoom();

            // Если достигли последней комнаты - прерывание игры
            if (roomId > roomCount)
            {
                finish = true;
                StartCoroutine(Finish());
                LevelUIManager.Instance.pauseButton.interactable = false;
                Debug.Log("Время: " + time);
            }
            else
            {
                // Добавление новой комнаты из файла
                Vector3 pos = lastRoom.position + Vector3.right * 50;
                Room room = null;

                // Если не последняя комната -> созданная комната
                if (roomId < roomCount)
                {                   
                    string[] roomData = data.levelData[roomId].Split(':');
                    int roomIndex = int.Parse(roomData[0]);

                    Prefab roomPrefab = data._roomPrefabs[roomIndex];
                    room = CreateRoom(roomPrefab, pos);

                    GenerateTraps(room);
                }
                // Создать последнюю комнату
                else
                {
                    Prefab endRoom = data._roomPrefabs.Last();
                    room = CreateRoom(endRoom, pos);
                    
                }

                rooms.Add(room);
                roomId++;
            }            
        }
    }

    protected override void GenerateTraps(Room room)
    {
        string[] trapsData = data.levelData[roomId].Split('|');
        
        for (int i = 1; i < trapsData.Length; i++)
        {
            string[] trapData = trapsData[i].Split('_');

            int trapId = int.Parse(trapData[0]);
            int yAxis = int.Parse(trapData[1]);
            Vector3 pos = Utils.ToVector3(trapData[2]);
            bool hasCooldown = bool.Parse(trapData[3]);

            TrapPrefab trapPrefab = data._trapPrefabs[trapId];
            Trap trap = CreateTrap(room, trapPrefab);

            trap.yAxis = (YAxis)yAxis;
            trap.transform.localPosition = pos;
            trap.hasCooldown = hasCooldown;
            
            // Добавление guide контроллера, если услуга подключена
            if (trapData.Length == 5 && SLManager.GetGuideStatus() == true)
            {
                trap.gameObject.AddComponent<Guide>();
            }
        }
    }

    public List<Room> Load(int roomCount)
    {
        List<Room> rooms = new List<Room>();

        for (int i = 0; i < roomCount; i++)
        {
            string[] roomData = data.levelData[i].Split(':');
            int roomId = int.Parse(roomData[0]);
            Prefab roomPrefab = data._roomPrefabs[roomId]; 

            // По умолчанию позиция комнат: x +50; y = 0; z = 0
            Vector3 pos = new Vector3(i * 50, 0, 0);
            Room room = CreateRoom(roomPrefab, pos);

            room.id = roomId;
            rooms.Add(room);
            
            if (i > 0)
            {
                this.roomId = i;
                GenerateTraps(room);
            }
        }

        Debug.Log("Level loaded!");
        return rooms;
    }

    /* Смещение комнат до окончания уровня:
     * x = -20 - камера прикрепляется к последней комнате, уровень завершён;
     * x = -75 - окончание перемещения комнат */          
    private IEnumerator Finish()
    {
        Transform finalRoom = rooms.Last().transform;
        bool reached = false;

        while (finalRoom.position.x > -75)
        {
            if (reached == false)
            {
                // Если последняя комната подошла к -20 - прикрепить камеру к ней
                if (finalRoom.position.x <= -20)
                {
                    Camera.main.transform.SetParent(finalRoom);
                    background.Stop();
                    background.AttachToCamera();

                    reached = true;
                    Debug.Log("Level completed!");
                    OnLevelComplete();
                }
            }

            // Продвижение комнат
            float prev = finalRoom.position.x;
            foreach (Room r in rooms)
            {
               r.Move(speed);
            }

            if(reached == false)
            {
                // После перемещения новая дистанция
                distance += prev - finalRoom.position.x;

                int updMeters = (int)(distance / 4.16666651f); // 100 метров = 416.666 = 25 комн.
                if (updMeters > meterCount)
                {
                    meterCount = updMeters;

                    // progressBar делается от 0 до 1, соответственно если уровень дошёл до 
                    // 50 метров, то: 50 / (roomCount * 12)
                    progressBar.value = meterCount / (roomCount * 12f);
                    progressText.text = string.Format("{0} %", Mathf.RoundToInt(progressBar.value * 100));
                }
            }
                 
            yield return new WaitForEndOfFrame();
        }
    }

    protected override void OnPause(bool pause, Transform t)
    {
        if (data.gameMode != GameMode.Normal || test == true)
            return;

        base.OnPause(pause, t);
        progressBar.gameObject.SetActive(!pause);
    }

    private void OnPlayerDead()
    {
        enabled = false;
        background.Stop();

        // Прерывание окончания уровня
        StopAllCoroutines();

        progressBar.gameObject.SetActive(false);
        SLManager.Die();
    }

    private void OnPlayerRevived()
    {
        enabled = true;
        background.Play();

        progressBar.gameObject.SetActive(true);

        // Если игрок умер во время окончания уровня - продолжить анимацию
        if (finish == true)
            StartCoroutine(Finish());
    }

    // Создание награды: выдачу сундуков и бонусов
    private void OnLevelComplete()
    {
        bool reward = GetReward();
        progressBar.gameObject.SetActive(false);

        FinalScreen.Show(GameMode.Normal, true, FinalScreen.Buttons.MenuRetryNext, reward);
    }

    public bool GetReward()
    {
        int zone = (int)data.zone;
        int level = data.level;
        Status levelStatus = SLManager.GetLevelStatus(zone, level);

        status = Status.Star1;
        float health = Player.Instance.health;

        // >= 80: 3 звезды
        // >= 40: 2 звезды
        // < 40: 1 звезда
        // == 100: 5 звезд без урона, иначе 4
        if (health == 100)
        {
            if (Player.damageCounter == 0 && !Player.cheatUsed)               
                status = Status.Star5;
            else
                status = Status.Star4;
        }

        else if (health >= 80)
            status = Status.Star3;

        else if (health >= 40)
            status = Status.Star2;

        // Если полученные звезды > сохранённых звезд записать новое значение
        if (status > levelStatus)
        {
            SLManager.SetLevelStatus(zone, level, status);
        }                

        SLManager.SetCase(zone, 1); // Получение сундука

        // Если уровень не пройден ранее -> Установка следующего уровня
        if (levelStatus == Status.Unlocked)
        {
            int nextLevel = level + 1;
            Status nextLevelStatus = SLManager.GetLevelStatus(zone, nextLevel);
            if (nextLevelStatus == Status.Locked)
            {
                SLManager.SetLevelStatus(zone, nextLevel, Status.Unlocked);
            }

            // Достижение для Google_PlayServices
            GooglePlayServicesManager.LevelCompletedAchievement();
        }

        // Проверяем завершенность зоны
        bool zoneComplete = true;

        for (int i = 0; i < 9; i++)
        {
            if (SLManager.GetLevelStatus(zone, i) <= 0)
            {
                zoneComplete = false;
                break;
            }                
        }

        // Если все уровни зоны пройдены - разблокирование следующей зоны
        if (zoneComplete == true)
        {
            SLManager.SetZoneStatus(zone, Status.Completed);
            int nextZone = zone + 1;
            if (nextZone < SLManager.ZONE_COUNT)
            {
                Status nextZoneStatus = SLManager.GetZoneStatus(nextZone);
                Status nextLevelStatus = SLManager.GetLevelStatus(nextZone, 0);
                if (nextZoneStatus == Status.Locked)
                {
                    SLManager.SetZoneStatus(nextZone, Status.Unlocked);

                    if (nextLevelStatus == Status.Locked)
                        SLManager.SetLevelStatus(nextZone, 0, Status.Unlocked);

                    GooglePlayServicesManager.ZoneCompletedAchievement(data.zone,
                                                                      SLManager.GetZoneStatus(zone));
                }
            }
        }

        return true;
    }

    // Подсчёт дистанции
    private void OnDestroy()
    {
        GameEvents.PlayerDead -= OnPlayerDead;
        GameEvents.PlayerRevived -= OnPlayerRevived;
        GameEvents.Pause -= OnPause;
        if (!active)
            return;

        // Выполнять только если загрузка с сервера данных на устройство 
        // выполнилась успешно, и не затирать данные !
        if (!SLManager.dataLoaded)
            return;

        SLManager.AddOverallDistance(meterCount);
    }
}
