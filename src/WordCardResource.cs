/*
 * Serializable data holders: one word card's name, sprites and audio, and a category that groups
 * card items under a ClassifyType.
 */
using System;
using System.Collections.Generic;
using Jalnera.Game;
using UnityEngine;

[Serializable]
public class WordCardResource
{
    public string cardWordName;
    public Sprite cardTexture;
    public Sprite cardWord;
    public AudioClip cardWordAudio;
    public string word;
}

[Serializable]
public class ClassifyInfoResource
{
    public Sprite classifyTexture;
    public List<CardItemData> classifyList;
    public ClassifyType classifyType;
}
