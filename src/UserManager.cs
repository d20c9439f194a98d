using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class UserManager : MonoBehaviour
{
    public static UserManager instance;
    public Alien currentAlien;
    public Place currentPlace;
    public List<Alien> aliens = new List<Alien>();

    private void Awake()
    {
        instance = this;
    }

    // Add new alien to my aliens and save it.
    public void AddAlien(Alien newAlien)
    {
        // Saves after every add.
        aliens.Add(newAlien);
        Save();
    }

    public void Save()
    {
        // The whole list is rewritten under Constants.aliens on each save.
        string _aliens = JsonConvert.SerializeObject(aliens);
        Debug.Log(_aliens);
        PlayerPrefs.SetString(Constants.aliens, _aliens);
    }

    public void Load()
    {
        // Check if player data exists.
        if (PlayerPrefs.HasKey(Constants.aliens))
        {
            // Load data for aliens into list.
            aliens = JsonConvert.DeserializeObject<List<Alien>>(PlayerPrefs.GetString(Constants.aliens));
        }
    }
}
