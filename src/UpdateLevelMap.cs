/*
 * Labels a level map entry with its parent's name read as an integer, plus one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpdateLevelMap : MonoBehaviour
{
    Text level_name;
    string level;
    int no;

    private void Awake()
    {
        level = transform.parent.name;
        // Convert.ToInt32 throws if the parent's name is not a number; a parent named 0 is shown
        // as 1.
        no = Convert.ToInt32(level);
        no = no + 1;
    }

    private void OnEnable()
    {
        level_name = gameObject.GetComponent<Text>();
        level_name.text = no.ToString();
    }

}
