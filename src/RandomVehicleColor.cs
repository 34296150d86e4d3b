/*
 * Colors a vehicle mesh with either the fixed BaseColor or a random pick from the per-kind color
 * list in VehiclesMiscStaticData. Coloring runs in Start, or in Awake followed by removing this
 * component when SetAndDestroyInAwake is set. Set switches the mode at runtime and recolors at
 * once.
 */
using UnityEngine;

public class RandomVehicleColor : MonoBehaviour
{
   
    public bool SetAndDestroyInAwake;
    public bool ConcreteColor;
    public Color BaseColor = Color.white;
    MeshRenderer mf;

    public int ID;
    public CategoryVehicle Category;
    public CarsKinds CarKind;
    public MotoKinds MotoKind;

    void Awake()
    {
        mf = GetComponent<MeshRenderer>();
        if (SetAndDestroyInAwake)
        {
            SetColor();
            Destroy(this);
        }
    }

    void Start()
    {
        SetColor();
    }

    public void Set(bool concreteColor, Color color)
    {
        if(concreteColor)
        {
            BaseColor = color;
        }
        ConcreteColor = concreteColor;
        SetColor();
    }

    public void SetColor()
    {
        mf = GetComponent<MeshRenderer>();

        if (mf != null)
        {
            if (ConcreteColor)
                mf.material.color = BaseColor;
            else
            {
                VehiclesMiscStaticData.MiscInformationVehicle mis;
                // Category chooses which kind enum fills ID; for any other category, ID keeps its
                // serialized value.
                switch (Category)
                {
                    case CategoryVehicle.CAR:
                        ID = (int)CarKind;
                        break;
                    case CategoryVehicle.MOTORCYCLE:
                        ID = (int)MotoKind;
                        break;
                }
                mis = VehiclesMiscStaticData.GetOneMiscInfo(0, ID);

                if (mis != null)
                {
                    // With no entry or zero colors the material keeps its current color; the
                    // integer Random.Range excludes CountColors, so the index stays in bounds.
                    if (mis.CountColors > 0)
                    {
                        mf.material.color = mis.Colors[Random.Range(0, mis.CountColors)];
                    }
                }
            }
        }
    }
}
