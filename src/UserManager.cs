using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class UserManager : MonoBehaviour
{
    public static UserManager instance;
    public Alien currentAlien;
    public Place currentPlace;
    public List<Alien> aliens = new List<Alien>();

    // The engine's objects inside an Alien lead back to themselves (a GameObject's gameObject is
    // itself), so their own members are left out: only the app's fields and plain values are saved.
    static JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new AppMembersResolver() };

    class AppMembersResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
        {
            return base.GetSerializableMembers(objectType).FindAll(m => !typeof(Object).IsAssignableFrom(m.DeclaringType) || m.DeclaringType.Assembly == typeof(Alien).Assembly);
        }
    }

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
        string _aliens = JsonConvert.SerializeObject(aliens, settings);
        Debug.Log(_aliens);
        PlayerPrefs.SetString(Constants.aliens, _aliens);
    }

    public void Load()
    {
        // Check if player data exists.
        if (PlayerPrefs.HasKey(Constants.aliens))
        {
            // Load data for aliens into list.
            aliens = JsonConvert.DeserializeObject<List<Alien>>(PlayerPrefs.GetString(Constants.aliens), settings);
        }
    }
}
