// Stand-in for the NGUI widgets the game uses: a label keeps its text, a sprite only its enabled flag.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISprite : MonoBehaviour { }
