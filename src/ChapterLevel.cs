/*
 * Serializable pair of chapter and level numbers identifying one level.
 */
using UnityEngine;

[System.Serializable]
public class ChapterLevel
{
    public int chapter;
    public int level;
    public ChapterLevel(int chapter, int level)
    {
        this.chapter = chapter;
        this.level = level;
    }
}
