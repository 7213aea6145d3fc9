/*
 * Serializable pairing of a BlockColor with its Unity Color value.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockColorData
{
    public BlockColor ColorType;
    public Color ColorValue;
}
