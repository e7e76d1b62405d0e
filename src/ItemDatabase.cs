using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Reads items.json, shipped beside the game. Item art is a blank placeholder sprite.
/// </summary>
public class ItemDatabase : MonoBehaviour
{
    private List<Item> database;

    void Awake()
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "items.json"));
        database = JsonSerializer.Deserialize<List<Item>>(json, new JsonSerializerOptions { IncludeFields = true });
        foreach (Item item in database)
        {
            item.Sprite = new Sprite { name = item.Title };
        }
    }

    public Item FetchItemByID(int id)
    {
        return database.Find(item => item.ID == id);
    }
}
