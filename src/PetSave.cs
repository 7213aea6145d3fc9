/*
 * Empty serializable pet save marked as IRewardSaveData, adding no fields.
 */
using System;

[Serializable]
public class PetSave : IRewardSaveData
{
}
