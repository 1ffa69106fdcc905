/*
 * Acts as a level authoring mode. Space discards the current rooms and builds roomCount random
 * rooms with random traps, and Return writes them to a text file in the format GeneratorData and
 * LevelGenerator read. With load set, Start instead rebuilds a saved level through
 * LevelGenerator.Load. Update does not run the base per-frame update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using Utilities;
using Random = UnityEngine.Random;

public class Generator : BaseGenerator
{
    /// <summary>
    /// Rooms per generated level; replaced by the level data's line count when load is set.
    /// </summary>
    public int roomCount;
    public bool load;
    
    /// <summary>
    /// Output lines: one header line and one line per room.
    /// </summary>
    private string[] _rooms;
    /// <summary>
    /// Taken from GeneratorData in Awake and used as the folder in the save path.
    /// </summary>
    private Difficulty difficulty;
   
    protected override void Awake()
    {
        base.Awake();

        if (data.gameMode != GameMode.Generator)
        {
            // Disabled outside generator mode, so Update's key handling never runs.
            enabled = false;
            return;
        }

        // Выбранная сложность в data
        difficulty = data.difficulty;
    }

    protected override void Start()
    {
        base.Start();
        
        // Загружаем уровень из файла
        if (load == true)
        {
            // levelData already has its header removed, so its length is the room count.
            roomCount = data.levelData.Length;
            speed = data.startSpeed; // Установка начальной скорости перемещения
            // Load lays out all rooms at once and adds their saved traps.
            rooms = GetComponent<LevelGenerator>().Load(roomCount);
        }
    }

    private void OnDestroy()
    {
        // Only the Pause handler is removed here.
        GameEvents.Pause -= OnPause;
    }

    protected override void Update()
    {
        // Генерация нового уровня
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Old rooms are destroyed before GenerateLevel replaces the list.
            DestroyLevel();
            GenerateLevel();
        }

        // Сохранение уровня
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SaveLevel(difficulty);
            Debug.Log("Level saved!");
        }
    }

    /// <summary>
    /// Same two-lane placement as in endless mode: at most six traps, bottom traps on the left
    /// offset, top traps on the right and fill traps on both. Centers are shifted by 25 into local
    /// x from -25 to 25.
    /// </summary>
    protected override void GenerateTraps(Room room)
    {
        int trapCount = 0;
        float size = 25;

        float left = 0;
        float right = 0;

        while (right < 50 && left < 50)
        {
            if (trapCount == 6)
                break;

            // Выбор ловушки по шансу появления
            float chance = Utilities.Random.GetRandom();
            // One trap is picked uniformly among those whose chance is at least the roll.
            TrapPrefab[] hasChance = data._trapPrefabs.Where(p => p.trap.chance >= chance).ToArray();
            
            if (hasChance.Count() > 0)
            {
                int rand = Random.Range(0, hasChance.Count());
                TrapPrefab trapPrefab = hasChance[rand];

                // Отмена создания ловушки если локация уже занята
                if (right + trapPrefab.trap.radius * 2 > 50 || left + trapPrefab.trap.radius * 2 > 50)
                    return;

                Traps.Trap trap = CreateTrap(room, trapPrefab);
                Vector3 pos = Vector3.zero;

                switch (trap.yAxis)
                {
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
                    case Traps.YAxis.Fill:
                        left = right = Mathf.Max(left, right);
                        left = right = right + trap.radius;

                        pos = new Vector3(left - size, trapPrefab.transform.localPosition.y);                        
                        left = right = right + trap.radius;
                        
                        break;
                }
                               
                trap.transform.localPosition = pos;
                trapCount++;
            }
            else
            {
                // With no eligible trap, both offsets advance by step, which also moves toward the
                // loop's exit.
                left += step;
                right += step;
            }
        }
    }

    private void GenerateLevel()
    {
        rooms = new List<Room>();

        for (int i = 0; i < roomCount; i++)
        {
            int rand = Random.Range(0, data._roomPrefabs.Count);
            Prefab roomPrefab = data._roomPrefabs[rand];

            Vector3 pos = new Vector3(i * 50, 0, 0);
            Room room = CreateRoom(roomPrefab, pos);

            // The prefab index is kept on the room so SaveLevel can write it.
            room.id = rand;
            rooms.Add(room);

            // The first room gets no traps.
            if(i > 0)
                GenerateTraps(room);
        }
    }

    private void DestroyLevel()
    {
        foreach (Room r in rooms)
        {
            Destroy(r.gameObject);
        }
    }

    private void SaveLevel(Difficulty d)
    {
        // Written under the project's Assets folder, grouped by difficulty and named by zone index
        // and level.
        string path = string.Format("Assets/Resources/Levels/{0}/level_{1}_{2}.txt", d, (int)data.zone, data.level);

        _rooms = new string[roomCount + 1];
        // Header line: a 0 that GeneratorData parses as the game mode, then the current speed
        // formatted with invariant culture.
        _rooms[0] = string.Format(CultureInfo.InvariantCulture, "{0} {1}", 0, speed);
        
        for (int i = 0; i < rooms.Count; i++)
        {
            // Each room line begins with its prefab index and a colon; LevelGenerator splits on
            // the colon and on '|'.
            _rooms[i + 1] = string.Format("{0}:", rooms[i].id);                        
            Traps.Trap[] traps = rooms[i].gameObject.GetComponentsInChildren<Traps.Trap>();

            foreach (Traps.Trap trap in traps)
            {
                // Index in the current zone's trap list, matched by prefabId; LevelGenerator uses
                // it to index that list.
                int trapId = data._trapPrefabs.FindIndex(p => p.trap.prefabId == trap.prefabId);
                int yAxis = (int)trap.yAxis;
                Vector3 pos = trap.gameObject.transform.localPosition;
                
                // Fields are joined by '_' in the order LevelGenerator parses them: index, lane
                // enum value, local position as Vector3 text, and cooldown flag.
                _rooms[i + 1] += string.Format("|{0}_{1}_{2}_{3}", trapId, yAxis, pos, trap.hasCooldown) ;
            }
        }
        
        File.WriteAllLines(path, _rooms);
    }
}
