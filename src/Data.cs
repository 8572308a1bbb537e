/*
 * Holds the sprite lists and chooses what each block shows. Kittens, KittensScared and KittenSplat
 * are parallel by index, as are Foods and FoodSplats. The lookups find a sprite's index in either
 * kitten list and return the partner at that index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Data : FKSingleton<Data> {
	
	/* External */
	public List<Sprite> Foods;
	public List<Sprite> FoodSplats;
	public List<Sprite> Kittens;
	public List<Sprite> KittensScared;
	public List<GameObject> KittenSplat;
	public GameObject KittenAnimator;
	
	public Sprite BladeNormal;
	public Sprite BladeBlood;
	
	/// <summary>
	/// Random.value must exceed this for a kitten, so 0.75 gives about one kitten in four eligible
	/// picks.
	/// </summary>
	public float KittenSpawnRandomizer = 0.75f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public Sprite GetRandomSprite (Sprite previousSprite = null) {
		if (FKSingleton<Game>.Instance.Playing) {
			if (FKSingleton<Game>.Instance.TutorialLeft.Complete && FKSingleton<Game>.Instance.TutorialRight.Complete) {
				// A kitten never follows a kitten; otherwise the roll decides between kitten and
				// food.
				if (!IsKitten(previousSprite) && UnityEngine.Random.value > KittenSpawnRandomizer) {
					return Kittens[UnityEngine.Random.Range(0, Kittens.Count)];
				}
				else {
					return Foods[UnityEngine.Random.Range(0, Foods.Count)];
				}
			}
			else {
				// During play, every pick is a kitten until both tutorials are complete.
				return Kittens[UnityEngine.Random.Range(0, Kittens.Count)];
			}
		}
		else {
			return Foods[UnityEngine.Random.Range(0, Foods.Count)];
		}
	}
	
	public Sprite GetScaredSprite (Sprite sprite) {
		int index = -1;
		if (Kittens.IndexOf(sprite) > -1) {
			index = Kittens.IndexOf(sprite);
		}
		else if (KittensScared.IndexOf(sprite) > -1) {
			index = KittensScared.IndexOf(sprite);
		}

		if (index > -1) {
			return KittensScared[index];
		}
		
		// Returns null for a sprite in neither kitten list.
		return null;
	}
	
	public Sprite GetNormalSprite (Sprite sprite) {
		int index = -1;
		if (Kittens.IndexOf(sprite) > -1) {
			index = Kittens.IndexOf(sprite);
		}
		else if (KittensScared.IndexOf(sprite) > -1) {
			index = KittensScared.IndexOf(sprite);
		}
		
		if (index > -1) {
			return Kittens[index];
		}
		
		return null;
	}
	
	public GameObject GetKittenSplat (Sprite sprite) {
		int index = -1;
		if (Kittens.IndexOf(sprite) > -1) {
			index = Kittens.IndexOf(sprite);
		}
		else if (KittensScared.IndexOf(sprite) > -1) {
			index = KittensScared.IndexOf(sprite);
		}
		
		if (index > -1) {
			return KittenSplat[index];
		}
		
		return null;
	}
	
	public bool IsKitten (Sprite sprite) {
		return Kittens.IndexOf(sprite) > -1 || KittensScared.IndexOf(sprite) > -1;
	}
	
	public Sprite GetFoodSplat (Sprite sprite) {
		// The sprite must be in Foods; its index selects the matching splat.
		return FoodSplats[Foods.IndexOf(sprite)];
	}
	}
