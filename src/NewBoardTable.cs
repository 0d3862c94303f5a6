/*
 * Board data row: unlock level, icon, price as text, and base health and defense, each with a
 * level-up increment and cost id.
 */
using JsonFx.Json;
using UnityEngine;

public class NewBoardTable
{ 
    public int id;
    
    public string name;
    
    public int unlock_level;

    public string icon;
    
    public string price;
    
    public int health;
    
    public int levelup_health;
    
    public int health_costid;
    
    public int defense;
    
    public int levelup_defense;
    
    public int defense_costid;
}
