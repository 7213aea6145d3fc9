/*
 * Serializable role save record that implements IRewardSaveData and adds no members.
 */
using System;

[Serializable]
public class RoleSave : IRewardSaveData
{
}
