/*
 * Holds audio clips assigned in the inspector and returns one by name through getSnd. Awake stores
 * the component in Vars.soundSource and keeps its object alive across scene loads so other code
 * can reach the clips.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour
{
	public AudioClip bgm_main;
	public AudioClip bgm_game;
	public AudioClip snd_btn;
	public AudioClip snd_slot;
	public AudioClip snd_win;
	public AudioClip snd_lose;
	public AudioClip snd_item;
	public AudioClip snd_ready;
	public AudioClip snd_start;
	public AudioClip snd_cubeIn;
	public AudioClip snd_pop;
	public AudioClip snd_ice;
	public AudioClip snd_itembuy;
	public AudioClip snd_combo_1;
	public AudioClip snd_combo_2;
	public AudioClip snd_combo_3;
	public AudioClip snd_targetClear;
	public AudioClip snd_item_bomb_move;
	public AudioClip snd_item_bomb;
	public AudioClip snd_item_rainbow;
	public AudioClip snd_item_magicStic;
	public AudioClip snd_random;

	public AudioClip snd_star1;
	public AudioClip snd_star2;
	public AudioClip snd_star3;
	public AudioClip snd_magicIn;

	public AudioClip snd_boom;

	void Awake()
	{
		// A second SoundSource would overwrite this reference in its own Awake, while both objects
		// stay alive across scenes.
		Vars.soundSource = GetComponent<SoundSource>();
		DontDestroyOnLoad(gameObject);
	}

	public AudioClip getSnd(string name)
	{
		AudioClip _snd;
		// Unknown names fall back to the button sound; names are compared exactly, with case.
		_snd = snd_btn;
		if(name == "bgm_main")
		{
			_snd = bgm_main;
		}
		if(name == "bgm_game")
		{
			_snd = bgm_game;
		}
		if(name == "snd_btn")
		{
			_snd = snd_btn;
		}
		if(name == "snd_slot")
		{
			_snd = snd_slot;
		}
		if(name == "snd_win")
		{
			_snd = snd_win;
		}
		if(name == "snd_lose")
		{
			_snd = snd_lose;
		}
		if(name == "snd_item")
		{
			_snd = snd_item;
		}
		if(name == "snd_ready")
		{
			_snd = snd_ready;
		}
		if(name == "snd_start")
		{
			_snd = snd_start;
		}
		if(name == "snd_cubeIn")
		{
			_snd = snd_cubeIn;
		}
		if(name == "snd_pop")
		{
			_snd = snd_pop;
		}
		if(name == "snd_ice")
		{
			_snd = snd_ice;
		}
		if(name == "snd_itembuy")
		{
			_snd = snd_itembuy;
		}
		if(name == "snd_combo_1")
		{
			_snd = snd_combo_1;
		}
		if(name == "snd_combo_2")
		{
			_snd = snd_combo_2;
		}
		if(name == "snd_combo_3")
		{
			_snd = snd_combo_3;
		}
		if(name == "snd_targetClear")
		{
			_snd = snd_targetClear;
		}
		if(name == "snd_item_bomb_move")
		{
			_snd = snd_item_bomb_move;
		}
		if(name == "snd_item_bomb")
		{
			_snd = snd_item_bomb;
		}
		if(name == "snd_item_rainbow")
		{
			_snd = snd_item_rainbow;
		}
		if(name == "snd_item_magicStic")
		{
			_snd = snd_item_magicStic;
		}
		if(name == "snd_star1")
		{
			_snd = snd_star1;
		}
		if(name == "snd_star2")
		{
			_snd = snd_star2;
		}
		if(name == "snd_star3")
		{
			_snd = snd_star3;
		}
		if(name == "snd_random")
		{
			_snd = snd_random;
		}
		if(name == "snd_magicIn")
		{
			_snd = snd_magicIn;
		}
		if(name == "snd_boom")
		{
			_snd = snd_boom;
		}
		// The result can be null when the matching field has no clip assigned in the inspector.
		return _snd;
	}
}
