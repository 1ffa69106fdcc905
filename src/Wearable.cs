/*
 * Serializable outfit item that adds four damage resistances, mesh, material, colors, flags and
 * abilities to the fields it inherits from Item, and exposes them through IOutfit properties. Its
 * copy constructor builds variants and copies the resistances only on request.
 */
using Traps;
using UnityEngine;

[System.Serializable]
public class Wearable : Item, IOutfit
{
    
    public int value;
    public float physicalResist=0;
    public float thermalResist=0;
    public float electricalResist=0;
    public float chemicalResist=0;

    [SerializeField] private Mesh mesh;
    [SerializeField] private Material material;
    [SerializeField] private Color glowColor;
    [SerializeField] private Color streaksColor;

    public bool adaptive;
    public bool crafted;
    public Ability[] ability;

    public Color GlowColor
    {
        get => glowColor;
        set => glowColor = value;
    }

    public Color StreaksColor
    {
        get => streaksColor;
        set => streaksColor = value;
    }

    public Mesh Mesh
    {
        get => mesh;
        set => mesh = value;
    }

    public Sprite Icon
    {
        get => icon;
        set => icon = value;
    }

    public string Name
    {
        get => name;
        set => name = value;
    }

    public string Description
    {
        get => description;
        set => description = value;
    }

    public int Id
    {
        // Crafted items report an offset id, e.g. stored id 7 reads back as 1007. The setter
        // stores the raw value, so setting then reading a crafted item's Id adds 1000.
        get => crafted ? id+1000 : id;
        set => id = value;
    }

    public Material Material
    {
        get => material;
        set => material = value;
    }

    public override string ToString()
    {
        return $"PhysicalResist = {physicalResist}, ThermalResist = {thermalResist}, ElectricalResist = {electricalResist}, ChemicalResist = {chemicalResist}";
    }

    public Wearable(){}

    public Wearable(Wearable item, bool copyResists = false)
    {
        id = item.id;
        name = item.name;
        description = item.description;
        icon = item.icon;
        mesh = item.mesh;
        material = item.material;
        value = item.value;
        glowColor = item.glowColor;
        streaksColor = item.streaksColor;
        adaptive = item.adaptive;
        // The array reference is shared, so the copy and its source hold the same Ability objects.
        ability = item.ability;
        crafted = item.crafted;

        // Without the flag, all four resistances of the copy stay at 0.
        if (copyResists)
        {
            physicalResist = item.physicalResist;
            thermalResist = item.thermalResist;
            chemicalResist = item.chemicalResist;
            electricalResist = item.electricalResist;
        }
    }
}
