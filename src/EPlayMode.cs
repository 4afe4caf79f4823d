/*
 * Bit flags that can be combined: Forward | Loop, value 3, plays forward repeatedly.
 */
using System;

[Flags]
public enum EPlayMode
{
    Forward = 1,
    Loop = 2,
    Once = 4,
    Backward = 8,
}
