using UnityEngine;

/// <summary>
/// The running totals of the sale. Every BayManager reads this one component from
/// TotalBayCounterObject, so all bays add to the same figures.
/// </summary>
public class TotalBayValueCounter : MonoBehaviour
{
    public float totalBayValue;
    public float totalPerfectValue;
    public int baysValuated;
}
