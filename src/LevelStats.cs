/*
 * Stats holds a list of per-level records, and each record starts with Id, Stars and Score at
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

public class Stats{

	public List<LevelStats> ListOfLevelStats=new List<LevelStats>();
}



public class LevelStats{

	
	public LevelStats ()
	{
		this.Id=0;
		this.Stars=0;
		this.Score=0;

	}

	public int Id{ get; set;}
	public int Stars{get;set;}
	public int Score{get;set;}
}
