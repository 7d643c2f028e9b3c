/*
 * Holds two label objects of a coin package as a serializable class, so the inspector can set
 * both.
 */
using UnityEngine;

[System.Serializable]
public class CoinsDetail
{
    public GameObject packageAmountlbl;
    public GameObject PackageCoinslbl;
}
