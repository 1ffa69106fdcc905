/// <summary>
/// Two menu animation layer values; None is 0 and Main is 1.
/// </summary>
public enum MenuAnimationLayers { None, Main }
