/// <summary>
/// The kinds of material in MaterialsData; each has one active material.
/// </summary>
public enum MaterialType
{
    HeroMaterialType,
    RoadMaterialType,
    StarMaterialType,
    ColorSchemeMaterialType
}
