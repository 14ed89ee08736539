/*
 * Serializable shop item records: the base type holds name, kind, ownership, active flag, icon,
 * color and price with its currency type, and subclasses add colors or border materials.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialInfo
{
    public string name;
    public MaterialType type;
    public bool isBought;
    public bool isActive;
    public Sprite shopIcon;
    public Color color;
    public int cost;
    public CostType costType;
}

[Serializable]
public class HeroMaterialInfo : MaterialInfo
{
    public Color ballPerpendicularColor;
    public Color explosionColor;
    public Color trailTintColor;
    public Color trailCoreColor;
}

[Serializable]
public class RoadMaterialInfo : MaterialInfo
{
    public Material borderMaterial;
    public Material borderActiveMaterial;
}

[Serializable]
public class ColorSchemeMaterialInfo : MaterialInfo
{
    public Color obstacleColor;
}
