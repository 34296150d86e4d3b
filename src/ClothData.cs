/*
 * Cloth category data whose ViewStats returns an empty array, so no cloth has stats.
 */
using UnityEngine;

public class ClothData : TemplateData<ClothInfo> {
    
    public ClothData(int ID, ClothInfo maxStats, ClothInfo[] items) : base(ID, maxStats, items) {}

    public override Stats[] ViewStats(ClothInfo info) {
        return new Stats[0];
    }
}
