/*
 * Serializable save record that pairs an Id with remnantTimes.
 */
using System;

[Serializable]
public class PropsSave
{
    public int Id;
    public int remnantTimes;
}
