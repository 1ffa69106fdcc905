using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GeneratorData : MonoBehaviour 
{    
    public static GeneratorData instance;

    // Флаг, который определяет откуда считывать 
    // GameMode и ZoneType: false - с LevelInfo или true - из редактора
    [Tooltip("Определяет откуда будут взяты: Game Mode, Zone, Level. Если False, то из LevelInfo")]
    public bool editorMode;

    // Должен совпадать с GameMode & ZoneType из информации об игре
    public GameMode gameMode;
    public ZoneType zone;
    public Difficulty difficulty;

    // level - может повторяться для каждой номинации: Normal, Stealth, TimeAttack
    public int level;

    // Есть информация в файле: Level_ZoneType_level.txt нулевой строке
    public float startSpeed;
    
    // Интерпретация в кривой: x = уровень зоны, y = коэф. ущерба 
    public AnimationCurve[] damageMultiplier;
    
    // Все уровни сцены - структуры комнат
    [HideInInspector]
    public string[] levelData;

    /*** Ловушки для блока А ***/
    public List<TrapPrefab> blockATrapPrefabs;

    /*** Ловушки для канализации ***/
   public List<TrapPrefab> sewageTrapPrefabs;

    /*** Ловушки для гаража ***/
    public List<TrapPrefab> garageTrapPrefabs;

    /*** Ловушки для Блока Б ***/
    public List<TrapPrefab> blockBTrapPrefabs;

    /*** Ловушки для больницы ***/
    public List<TrapPrefab> hospitalTrapPrefabs;

    /*** Ловушки для Блока C ***/
    public List<TrapPrefab> blockCTrapPrefabs;

    /*** Ловушки для котельной ***/
    public List<TrapPrefab> boilerRoomTrapPrefabs;

    /*** Ловушки для карьера ***/
    public List<TrapPrefab> quarryTrapPrefabs;

    /*** Ловушки для завода ***/
    public List<TrapPrefab> factoryTrapPrefabs;

    /*** Ловушки для чекпоинта ***/
    public List<TrapPrefab> checkpointTrapPrefabs;

    // Все комнаты и ловушки выбранного уровня
    public List<Prefab> _roomPrefabs;
    public List<TrapPrefab> _trapPrefabs;

    public void Awake()
    {
        instance = this;        

        // Если из LevelInfo:
        if (editorMode == false)
        {
            zone = LevelInfo.zone;
            level = LevelInfo.level;

            string[] data;

            // Цикл в бесконечке: все SubLevels 
            if (level == 9)
            {
                LevelInfo.subLevel = Random.Range(1,4);
                data = LoadFile(LevelInfo.subLevel + 8);                
            }
            else
            {
                data = LoadFile(level);             
            }

            string[] val = data[0].Split(' ');
            gameMode = (GameMode)int.Parse(val[0]);
            LevelInfo.gameMode = gameMode;            

            startSpeed = float.Parse(val[1], CultureInfo.InvariantCulture);
        }

        // Если из редактора загружать игру
        else
        {
            int l = level;

            if (gameMode == GameMode.Endless)
            {
                l = Random.Range(9, 12);
                LevelInfo.subLevel = l - 8;
            }

            if (gameMode == GameMode.Generator && GetComponent<Generator>().load == false)
            {
                // Не загружаю данные: просто игра в генераторе уровней
            }
            else
            {
                var data = LoadFile(l);
                string[] val = data[0].Split(' ');
                startSpeed = float.Parse(val[1], CultureInfo.InvariantCulture);
            }
                        
            LevelInfo.gameMode = gameMode; // Установка выбранного мода в информацию об игре
            LevelInfo.zone = zone;
            LevelInfo.level = level; // Установка выбранного уровня в информацию об игре
        }

        LevelInfo.speed = startSpeed;
        LevelInfo.damageMultiplier = damageMultiplier[(int)SLManager.GetDifficulty()].Evaluate((int)zone);

        switch (zone)
        {
            case ZoneType.BlockA:
                _trapPrefabs = blockATrapPrefabs;
                break;
            case ZoneType.Sewage:
                _trapPrefabs = sewageTrapPrefabs;
                break;
            case ZoneType.Garage:
                _trapPrefabs = garageTrapPrefabs;
                break;
            case ZoneType.BlockB:
                _trapPrefabs = blockBTrapPrefabs;
                break;
            case ZoneType.Hospital:
                _trapPrefabs = hospitalTrapPrefabs;
                break;
            case ZoneType.BlockC:
                _trapPrefabs = blockCTrapPrefabs;
                break;
            case ZoneType.BoilerRoom:
                _trapPrefabs = boilerRoomTrapPrefabs;
                break;
            case ZoneType.Quarry:
                _trapPrefabs = quarryTrapPrefabs;
                break;
            case ZoneType.Factory:
                _trapPrefabs = factoryTrapPrefabs;
                break;  
            case ZoneType.Checkpoint:
                _trapPrefabs = checkpointTrapPrefabs;
                break;
        }

        GameObject[] rooms = LoadRooms();
        _roomPrefabs = new List<Prefab>();

        for (int i = 0; i < rooms.Length; i++)
        {
            Prefab p = new Prefab();
            p.gameObject = rooms[i];
            p.Precache();

            _roomPrefabs.Add(p);
        }

        // Удаление финальной комнаты при генерации
        if (gameMode != GameMode.Normal)
            _roomPrefabs.RemoveAt(_roomPrefabs.Count - 1);

        Precache();
    }

    private GameObject[] LoadRooms()
    {
        string path = string.Empty;
        if (level == 9)
        {
            path = string.Format("Levels/Data/{0}/Level{1}", zone, LevelInfo.subLevel);
        }
        else
        {
            path = string.Format("Levels/Data/{0}/Level{1}", zone, level / 3 + 1);
        }
        return Resources.LoadAll<GameObject>(path);
    }

    // Загрузка структуры уровня; file = level
    private string[] LoadFile(int file)
    {
        Difficulty d;
        if (gameMode == GameMode.Generator)
            d = difficulty;
        else
            d = SLManager.GetDifficulty();


        // Загрузка файла с информацией об уровне: Assets/Resources/Levels/Level_ZoneType_number
        string path = string.Format("Levels/{0}/level_{1}_{2}", d, (int)zone, file);
        TextAsset targetFile = Resources.Load(path ) as TextAsset;

        if (targetFile == null)
            return new string[0];

        // Удаление первой строки информации
        string[] f = targetFile.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        levelData = new string[f.Length - 1];
        for (int i = 0; i < levelData.Length; i++)
        {
            levelData[i] = f[i + 1];
        }

        return f;
    }

    private void Precache()
    {
       for (int i = 0; i < _roomPrefabs.Count; i++)
       {
           _roomPrefabs[i].Precache(i);
       }

       for (int i = 0; i < _trapPrefabs.Count; i++)
       {
           _trapPrefabs[i].Precache(i);
       }
    }
}
