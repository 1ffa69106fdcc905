/*
 * Outfit data for the character: mesh, material, and glow and streak colors, serialized so they
 * can be set in the inspector, alongside the shared item fields. Properties expose each field
 * through IOutfit so shop code can apply the look during fitting and save a copy on purchase. The
 * copy constructor builds the new instance field by field. Mesh, Material and Sprite are reference
 * types, so copies share those assets, while the Color values are duplicated.
 */
using UnityEngine;

[System.Serializable]
public class Outfit : Item, IOutfit
{
    [SerializeField]
    private Color glowColor;

    [SerializeField]
    private Color streaksColor;

    [SerializeField]
    private Mesh mesh;
    
    [SerializeField]
    private Material material;

    /*************************
     * 
     * Constructors
     * 
     *************************/
    public Outfit() { }

    public Outfit(Outfit item)
    {
        id = item.id;
        name = item.name;
        description = item.description;
        icon = item.icon;
        mesh = item.mesh;
        material = item.material;
        glowColor = item.glowColor;
        streaksColor = item.streaksColor;
    }

    /*************************
     * 
     * Properties
     * 
     *************************/
    public Color GlowColor { get { return glowColor; } set { glowColor = value; } }

    public Color StreaksColor { get { return streaksColor; } set { streaksColor = value; } }

    public Mesh Mesh { get { return mesh; } set { mesh = value; } }

    public Sprite Icon { get { return icon; } set { icon = value; } }

    public string Name { get { return name; } set { name = value; } }

    public string Description { get { return description; } set { description = value; } }

    public int Id { get { return id; } set { id = value; } }

    public Material Material { get { return material; } set { material = value; } }
}
