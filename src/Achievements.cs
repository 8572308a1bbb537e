/*
 * SavedKittenAchievementData pairs a kitten count with a title and is serializable, so
 * Achievements can hold a list of them, though its Start and Update are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavedKittenAchievementData
{
    //
    // Fields
    //
    public float numKittens;

    public string title;
}

public class Achievements : MonoBehaviour
{
    //
    // Fields
    //
    public List<SavedKittenAchievementData> SavedKittenAchievement;

    //
    // Methods
    //
    private void Start()
    {
    }

    private void Update()
    {
    }
}
