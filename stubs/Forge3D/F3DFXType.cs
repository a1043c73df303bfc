// Stand-in for Forge3D Sci-Fi Effects' F3DFXType: the weapon types this game selects.
public enum F3DFXType { Vulcan, SoloGun }
