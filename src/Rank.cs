/*
 * Serializable data class that holds a rank's star cap.
 */
using System;

[Serializable]
public class Rank
{
    public int maxStars;
}
