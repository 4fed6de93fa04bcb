/*
 * Plain record for one promoted game, whose sprite field caches its downloaded thumbnail.
 */
using UnityEngine;

public class ForgamesItem
{
    public string id;
    public string name;
    public string appName;
    public string thumb;
    public Sprite sprite;
}
