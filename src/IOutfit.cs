/*
 * Describes an outfit by id, icon, mesh, material and two colors.
 */
using UnityEngine;

public interface IOutfit
{
    int Id { get; }
    Sprite Icon { get; }
    Mesh Mesh { get; }
    Material Material { get; }
    Color GlowColor { get; }
    Color StreaksColor { get; }
}
