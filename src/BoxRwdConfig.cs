/*
 * One box reward entry: its type, an amount range and a draw chance between 0 and 1.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="BoxRwdConfig",menuName ="Star/Config/BoxRwdConfig")]
public class BoxRwdConfig :ScriptableObject
{
    public BoxRwdType rwdType;
    public int minAmount;
    public int maxAmount;
    [Range(0,1)]
    public float rate;
}
