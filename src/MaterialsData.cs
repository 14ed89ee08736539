/*
 * Holds the single shared catalog of shop materials and stores the player's choices in
 * SPlayerPrefs. For each type, one key stores the active material's name, and a key named after
 * each material marks it as bought. The private constructor seeds defaults on first launch and
 * restores the active and bought flags onto the shared MaterialInfo objects. SetActiveMaterial
 * changes a choice, saves it and raises MaterialColorsChanged, which Reset also raises. Picking a
 * color scheme copies its color onto every road material.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MaterialsData
{
	/// <summary>
	/// Maps each material type to the SPlayerPrefs key that stores the name of its active material.
	/// The constructor indexes this map for every MaterialType value, so each enum value needs an
	/// entry here or the lookup throws KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<MaterialType,string> substitutionMaterialTypeToPlayerPrefsKey = new Dictionary<MaterialType,string>{
																																		{MaterialType.HeroMaterialType,  "ActiveHeroMaterial"},	
																																		{MaterialType.RoadMaterialType,  "ActiveRoadMaterial"},
																																		{MaterialType.StarMaterialType,  "ActiveStarMaterial"},
																																		{MaterialType.ColorSchemeMaterialType,  "ActiveColorScheme"}
	};	
    public delegate void MaterialColorsChangedEvent();
    /// <summary>
    /// Raised after SetActiveMaterial changes a choice and on every Reset, so listeners learn that
    /// the active materials may have changed.
    /// </summary>
    public event MaterialColorsChangedEvent MaterialColorsChanged;
	
    /// <summary>
    /// Holds the active material for each type, filled by the constructor and by SetActiveMaterial.
    /// A type has no entry when its stored name matches no material in the catalog.
    /// </summary>
    private Dictionary<MaterialType, MaterialInfo> _currentMaterials = new Dictionary<MaterialType, MaterialInfo>();
    /// <summary>
    /// The catalog, in order, holds 8 hero, 14 road, 1 star and 10 color scheme entries. The first
    /// entry of each type becomes the default on first launch. Each name doubles as an SPlayerPrefs
    /// key, so renaming an entry loses saved purchases and can leave a type with no active
    /// material. The Resources.Load calls run during static initialization. At runtime these shared
    /// objects have their isActive and isBought fields changed, and for roads their color field
    /// too.
    /// </summary>
    private static readonly MaterialInfo[] materials = new[] {
		new HeroMaterialInfo { name = "HeroMaterial_1", type = MaterialType.HeroMaterialType,
							   color = new Color(0.18039216f, 0.42352942f, 1f, 0.54901963f),
							   ballPerpendicularColor = new Color(0.34509805f, 0.57254905f, 1f, 0.15686275f),
							   explosionColor = new Color(0.28627452f, 0.49803922f, 1f, 0.54901963f),
							   trailTintColor = new Color(0.40784314f, 0.58431375f, 1f, 1f),
							   trailCoreColor = new Color(0.5058824f, 0.5921569f, 1f, 0.627451f),},
		new HeroMaterialInfo { name = "HeroMaterial_2", type = MaterialType.HeroMaterialType,
							   color = new Color(0f, 1f, 0.95686275f, 0.54901963f),
							   ballPerpendicularColor = new Color(0.2901961f, 0.8392157f, 0.8901961f, 0.54901963f),
							   explosionColor = new Color(0.023529412f, 0.91764706f, 0.8784314f, 0.54901963f),
							   trailTintColor = new Color(0.1882353f, 0.6313726f, 0.52156866f, 1f),
							   trailCoreColor = new Color(0.49803922f, 0.9764706f, 1f, 1f),
							   cost = 200},
		new HeroMaterialInfo { name = "HeroMaterial_3", type = MaterialType.HeroMaterialType,
							   color = new Color(0.023529412f, 0.8039216f, 0.8745098f, 0.54901963f),
							   ballPerpendicularColor = new Color(0.09019608f, 0.45882353f, 0.8862745f, 0.54901963f),
							   explosionColor = new Color(0.1882353f, 0.7647059f, 1f, 0.54901963f),
							   trailTintColor = new Color(0.06666667f, 0.6901961f, 1f, 1f),
							   trailCoreColor = new Color(0.49803922f, 0.8745098f, 1f, 1f),
							   cost = 300},
		new HeroMaterialInfo { name = "HeroMaterial_4", type = MaterialType.HeroMaterialType,
							   color = new Color(0.8039216f, 0.43137255f, 1f, 0.54901963f),
							   ballPerpendicularColor = new Color(0.8117647f, 0.40784314f, 0.9254902f, 0.15686275f),
							   explosionColor = new Color(0.8392157f, 0.28627452f, 1f, 0.54901963f),
							   trailTintColor = new Color(0.62352943f, 0.40392157f, 1f, 1f),
							   trailCoreColor = new Color(0.8392157f, 0.4745098f, 1f, 0.627451f),
							   cost = 400},
		new HeroMaterialInfo { name = "HeroMaterial_5", type = MaterialType.HeroMaterialType,
							   color = new Color(1f, 0.5137255f, 0f, 0.54901963f),
							   ballPerpendicularColor = new Color(1f, 0.39215687f, 0f, 0.54901963f),
							   explosionColor = new Color(1f, 0.7411765f, 0.1882353f, 0.54901963f),
							   trailTintColor = new Color(1f, 0.38039216f, 0f, 1f),
							   trailCoreColor = new Color(1f, 0.92156863f, 0.49803922f, 1f),
							   cost = 500},
		new HeroMaterialInfo { name = "HeroMaterial_6", type = MaterialType.HeroMaterialType,
							   color = new Color(0.8235294f, 0.8745098f, 1f, 0.54901963f),
							   ballPerpendicularColor = new Color(0.7882353f, 0.8117647f, 0.85882354f, 0.15686275f),
							   explosionColor = new Color(1f, 1f, 1f, 0.627451f),
							   trailTintColor = new Color(0.5254902f, 0.5686275f, 0.6156863f, 1f),
							   trailCoreColor = new Color(1f, 1f, 1f, 0.627451f),
							   cost = 600},
	// premium colors
		new HeroMaterialInfo { name = "HeroMaterial_7", type = MaterialType.HeroMaterialType,
							   color = new Color(1f, 0.19607843f, 0.9764706f, 0.54901963f),
							   ballPerpendicularColor = new Color(1f, 0.2627451f, 0.91764706f, 0.15686275f),
							   explosionColor = new Color(1f, 0.34509805f, 0.9254902f, 0.54901963f),
							   trailTintColor = new Color(1f, 0.38039216f, 0.92941177f, 1f),
							   trailCoreColor = new Color(1f, 0.12156863f, 0.9019608f, 0.627451f),
							   cost = 1,
							   costType = CostType.Money},
		new HeroMaterialInfo { name = "HeroMaterial_8", type = MaterialType.HeroMaterialType,
							   color = new Color(0.93333334f, 0.9098039f, 0.07450981f, 0.54901963f),
							   ballPerpendicularColor = new Color(1f, 0.84705883f, 0f, 0.54901963f),
							   explosionColor = new Color(1f, 0.99215686f, 0.28627452f, 0.54901963f),
							   trailTintColor = new Color(0.80784315f, 0.7529412f, 0f, 1f),
							   trailCoreColor = new Color(0.7019608f, 1f, 0.49803922f, 1f),
							   cost = 1,
							   costType = CostType.Money},
		new RoadMaterialInfo { name = "RoadMaterial_1", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_1"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_1"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_1")},
		new RoadMaterialInfo { name = "RoadMaterial_2", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_2"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_2"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_2"),
							   cost = 20},
		new RoadMaterialInfo { name = "RoadMaterial_3", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_3"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_3"), 
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_3"),
							   cost = 100},
		new RoadMaterialInfo { name = "RoadMaterial_4", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_4"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_4"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_4"),
							   cost = 150},
		new RoadMaterialInfo { name = "RoadMaterial_5", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_5"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_5"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_5"),
							   cost = 200},
		new RoadMaterialInfo { name = "RoadMaterial_6", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_6"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_6"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_6"),
							   cost = 250},
		new RoadMaterialInfo { name = "RoadMaterial_7", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_7"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_7"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_7"),
							   cost = 300},
		new RoadMaterialInfo { name = "RoadMaterial_8", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_8"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_8"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_8"),
							   cost = 350},
		new RoadMaterialInfo { name = "RoadMaterial_9", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_9"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_9"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_9"),
							   cost = 400},
		new RoadMaterialInfo { name = "RoadMaterial_10", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_10"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_10"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_10"),
							   cost = 500},
		new RoadMaterialInfo { name = "RoadMaterial_11", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_11"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_11"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_11"),
							   cost = 550},
		new RoadMaterialInfo { name = "RoadMaterial_12", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_12"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_12"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_12"),
							   cost = 600},
		new RoadMaterialInfo { name = "RoadMaterial_13", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_13"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_13"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_13"),
							   cost = 1,
							   costType = CostType.Money},
		new RoadMaterialInfo { name = "RoadMaterial_14", type = MaterialType.RoadMaterialType,
							   shopIcon = Resources.Load<Sprite>("Textures/UI/Shop/ShopRoad_14"),
							   borderMaterial = Resources.Load<Material>("Materials/Border/BorderRoad_14"),
							   borderActiveMaterial = Resources.Load<Material>("Materials/Border/BorderRoadActive_14"),
							   cost = 1,
							   costType = CostType.Money},
        new MaterialInfo { name = "StarMaterial_1", type = MaterialType.StarMaterialType,
							   color = new Color(0.56078434f, 0.8f, 0.08627451f)},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_1", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.486f, 0.122f, 0.769f),
							   obstacleColor = new Color(0.9529412f, 0.6117647f, 0f)},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_2", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.2901961f, 0.105882354f, 0.8f),
							   obstacleColor = new Color(0.827451f, 0f, 0f),
							   cost = 50},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_3", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.016f, 0.506f, 0.62f),
							   obstacleColor = new Color(0.043137256f, 0.6666667f, 0.7921569f),
							   cost = 100},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_4", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.267f, 0.537f, 0.243f),
							   obstacleColor = new Color(0.015686275f, 0.5921569f, 0.09019608f),
							   cost = 150},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_5", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.639f, 0.486f, 0f),
							   obstacleColor = new Color(0.69803923f, 0.20784314f, 0.87058824f),
							   cost = 250},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_6", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.549f, 0.682f, 0.298f),
							   obstacleColor = new Color(0f, 0.4745098f, 0.8745098f),
							   cost = 350},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_7", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.722f, 0.318f, 0.318f),
							   obstacleColor = new Color(1f, 0.15294118f, 0.15294118f),
							   cost = 500},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_8", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.671f, 0.294f, 0.58f),
							   obstacleColor = new Color(1f, 0.3254902f, 0.4745098f),
							   cost = 700},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_9", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.137f, 0.545f, 0.882f),
							   obstacleColor = new Color(0.003921569f, 0.6745098f, 0.14901961f),
							   cost = 1,
							   costType = CostType.Money},
        new ColorSchemeMaterialInfo { name = "ColorSchemeMaterial_10", type = MaterialType.ColorSchemeMaterialType,
							   color = new Color(0.282f, 0.843f, 0.404f),
							   obstacleColor = new Color(0.9529412f, 0.6117647f, 0f),
							   cost = 1,
							   costType = CostType.Money}
	
	};
	/// <summary>
	/// Declared after the key map and the catalog because static fields initialize in text order
	/// and the constructor reads both. Placed above them, it would run the constructor against null
	/// fields.
	/// </summary>
	private static readonly MaterialsData instance = new MaterialsData();
	/// <summary>
	/// Returns the catalog array itself, so callers see, and can change, the same MaterialInfo
	/// objects.
	/// </summary>
	public MaterialInfo[] Materials { get { return materials; } }
	public static MaterialsData Instance { get { return instance; } }

	/// <summary>
	/// Runs once, during static initialization. For each type it seeds a default if none is stored,
	/// then walks that type's materials to set isActive on the one whose name is stored and
	/// isBought on each one that has a key.
	/// </summary>
	private MaterialsData() { 		
		foreach (MaterialType type in Enum.GetValues(typeof(MaterialType)))
        {
			ArrayList materialsByType = MaterialsByType(type);
			// This is the first launch for this type: the first catalog entry becomes the active
			// material and is marked as bought. A type with no catalog entries would throw
			// ArgumentOutOfRangeException at index 0.
			if (!SPlayerPrefs.HasKey(substitutionMaterialTypeToPlayerPrefsKey[type])) {
				string materialName = (materialsByType[0] as MaterialInfo).name;
				SPlayerPrefs.SetString(substitutionMaterialTypeToPlayerPrefsKey[type], materialName);
				SPlayerPrefs.SetInt(materialName, 1);
				SPlayerPrefs.Save();
			}
			// Because of the seeding step just above, this key always exists here, but its value
			// can name a material that is no longer in the catalog.
			string activeMaterialName = SPlayerPrefs.GetString(substitutionMaterialTypeToPlayerPrefsKey[type]);
			foreach(MaterialInfo material in materialsByType) {
				if (material.name == activeMaterialName) {
					material.isActive = true;
					// A stored color scheme is applied at startup, so road colors already match it
					// when the constructor finishes.
					if (type == MaterialType.ColorSchemeMaterialType)
						ApplyNewColorScheme(material as ColorSchemeMaterialInfo);					
					_currentMaterials[type] = material;
				}
				// Only the key's presence counts; its stored value is never read. For example,
				// once SetActiveMaterial has stored 1 under RoadMaterial_3, that material loads as
				// bought on every later launch.
				if (SPlayerPrefs.HasKey(material.name)) {
					material.isBought = true;
				}
			
			}
		}
	}

    /// <summary>
    /// Scans the whole catalog in order and returns a new ArrayList on each call; a type with no
    /// entries gives an empty list. RoadMaterialType, for instance, yields RoadMaterial_1 through
    /// RoadMaterial_14 in that order.
    /// </summary>
    public ArrayList MaterialsByType(MaterialType type_)
    {
        ArrayList materialsByType = new ArrayList();
        foreach (MaterialInfo material in materials) {
            if (material.type == type_) {
                materialsByType.Add(material);
            }
        }
        return materialsByType;
    }

    /// <summary>
    /// Returns null when the type has no entry, because TryGetValue sets the out value to its
    /// default on a miss.
    /// </summary>
    public MaterialInfo ActiveMaterialByType(MaterialType type_)
	{
	    MaterialInfo material;
        _currentMaterials.TryGetValue(type_, out material);	   
        return material;
	}
	 
	/// <summary>
	/// True if any material of the type is neither bought nor active, is priced in Sparks, and
	/// costs no more than the current spark count. With 120 sparks, an unbought Sparks entry
	/// costing 100 qualifies while one costing 150 does not; Money-priced entries never count.
	/// </summary>
	public bool IsAvailableMaterialsByType(MaterialType type) {
		int sparkCount = AppData.Instance.sparkCount;
		foreach(MaterialInfo material in MaterialsByType(type)) {
			if (!material.isBought && !material.isActive && material.costType == CostType.Sparks && material.cost <= sparkCount) {
				return true;
			}
		}		
		return false;
	}

    /// <summary>
    /// Marks the matching material active and bought, stores its name as the type's active material
    /// along with its bought key, and marks every other material of that type inactive. If no
    /// catalog entry equals the argument, every material of the type ends up inactive, while
    /// _currentMaterials and the stored name keep the previous choice.
    /// </summary>
    public void SetActiveMaterial(MaterialInfo material_) {
        foreach (MaterialInfo material in MaterialsByType(material_.type)) {
            if (material.Equals(material_)) {
                // The list holds the same objects as the catalog, so these flag changes land on
                // the shared entries.
                material.isActive = true;
				material.isBought = true;
                _currentMaterials[material_.type] = material;
				SPlayerPrefs.SetString(substitutionMaterialTypeToPlayerPrefsKey[material_.type], material.name);
				SPlayerPrefs.SetInt(material.name, 1);
				SPlayerPrefs.Save();
				// A color scheme change recolors the road materials immediately, before listeners
				// hear MaterialColorsChanged.
				if(material_.type == MaterialType.ColorSchemeMaterialType)
					ApplyNewColorScheme(material_ as ColorSchemeMaterialInfo);
            } else {
                material.isActive = false;
            }
        }
        MaterialColorsChanged();
    }

	/// <summary>
	/// Copies the scheme's color onto every road material; the road entries' sprites and border
	/// materials stay unchanged.
	/// </summary>
	private void ApplyNewColorScheme(ColorSchemeMaterialInfo material_) {
		foreach (MaterialInfo material in MaterialsByType(MaterialType.RoadMaterialType)) {
			material.color = material_.color;
		}			
	}


    /// <summary>
    /// Changes no state itself; it re-raises MaterialColorsChanged so listeners pick up the current
    /// materials again. Game calls it from both ResetGame and ResetMultiplayerGame.
    /// </summary>
    public void Reset() {
        MaterialColorsChanged();
    }
}
