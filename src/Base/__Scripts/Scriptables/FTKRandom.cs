/*
 * Wraps System.Random and records each draw, so CheckLast can tell whether a value was the latest
 * result.
 */
using UnityEngine;
using System;

public class FTKRandom
{
    public System.Random m_Random;

    int m_LastRandom;

    public FTKRandom()
    {
        // Seeds from a throwaway unseeded Random.
        System.Random tempRandom = new System.Random();
        int seed = tempRandom.Next();
        m_Random = new System.Random(seed);
        m_LastRandom = 0;
    }

    public FTKRandom(int _seed)
    {
        m_Random = new System.Random(_seed);
        m_LastRandom = 0;
    }

    public int LastRandom()
    { 
        return m_LastRandom;
    }

    public float NextFloat()
    {
        float val = (float)m_Random.NextDouble();
        // Scales the float into int range.
        m_LastRandom = (int)(val * int.MaxValue);
        return val;
    }

    public int Next()
    {
        m_LastRandom = m_Random.Next();
        return m_LastRandom;
    }

    public int Next(int _min, int _max)
    {
        float val = NextFloat();
        // Upper bound is exclusive: (2, 5) with 0.9 gives 2 + (int)2.7 = 4.
        return _min + (int)(val * (_max - _min));
    }

    public bool CheckLast( int _last)
    {
        return _last == m_LastRandom;
    }
}
