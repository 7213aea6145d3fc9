/*
 * Serializable class named Range that declares no members.
 */
using System;

[Serializable]
public class Range
{
}
