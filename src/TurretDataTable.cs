using UnityEngine;

public class TurretDataTable : MonoBehaviour
{
    public TextAsset DataTableRef;

    // all attack configs
    private float[,,] m_dataTable;

    // static singleton property
    public static TurretDataTable Instance = null;
    
    private void Awake()
    {
        Instance = this;

        m_dataTable = Deserialize(DataTableRef);
    }

    public float GetValue(WeaponTypes wt, int tier, EntryTypes et)
    {
        return m_dataTable[(int)wt, tier, (int)et];
    }

    public static float[,,] Deserialize(TextAsset asset)
    {
        float[,,] dataTable = new float[4, 5, 3];

        // weapon tiers are in the same order
        string[] columns = asset.text.Split('\n');

        for (int w = 0; w < 4; ++w)
        {
            // get all ranks from the weapon type
            string[] ranks = columns[w].Split(';');

            // extract all damage/atkspeed/cost from the rank
            for (int r = 0; r < 5; ++r)
            {
                string[] damages = ranks[r].Split(',');

                for (int e = 0; e < 3; ++e)
                {
                    // EntryTypes = 3
                    dataTable[w, r, e] = float.Parse(damages[e], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        return dataTable;
    }
}
