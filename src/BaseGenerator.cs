using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared part of LevelGenerator, EndlessGenerator and Generator (all on one object with
/// GeneratorData): the rooms, their movement to the left and the making of rooms and traps.
/// </summary>
public abstract class BaseGenerator : MonoBehaviour
{
    protected GeneratorData data;
    protected List<Room> rooms;
    protected float speed;
    protected float time;   // seconds run
    protected float step = 1f; // how far trap placement moves on when no trap is chosen
    protected bool active = true;

    protected virtual void Awake()
    {
        data = GetComponent<GeneratorData>();
        rooms = new List<Room>();
    }

    protected virtual void Start()
    {
        speed = data.startSpeed;
        GameEvents.Pause += OnPause;
    }

    protected virtual void Update()
    {
        time += Time.deltaTime;
        foreach (Room r in rooms)
            r.Move(speed);
    }

    protected virtual void OnPause(bool pause, Transform t)
    {
        enabled = !pause;
    }

    protected abstract void GenerateTraps(Room room);

    protected Room CreateRoom(Prefab prefab, Vector3 position)
    {
        GameObject g = Instantiate(prefab.gameObject);
        g.transform.position = position;
        return new Room(g);
    }

    protected Traps.Trap CreateTrap(Room room, TrapPrefab prefab)
    {
        return Instantiate(prefab.trap, room.transform);
    }

    protected void RemoveRoom()
    {
        Destroy(rooms[0].gameObject);
        rooms.RemoveAt(0);
    }
}
