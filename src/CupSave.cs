/*
 * Empty serializable cup save marked as IRewardSaveData, adding no fields.
 */
using System;

[Serializable]
public class CupSave : IRewardSaveData
{
}
