/*
 * Places one glyph of a FontEngine3D's text. Each instance reads the character at its own slot
 * from the parent engine. The engine then calls back with a glyph object to clone as a child.
 * Every Update, in the editor or in play, retries this while no glyph is present.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Chars3D : MonoBehaviour
{
	public int _charNo;

	GameObject _letter;

	char _char;

	FontEngine3D _fontEngine;

	void Start ()
	{
		_fontEngine = GetComponentInParent<FontEngine3D>();
	}

	void Update ()
	{
		if (_letter == null)
		{
			GetLetter();
		}
	}

	void GetLetter()
	{
		if (_fontEngine._chars.Length > _charNo)
		{
			_char = _fontEngine._chars[_charNo];
			_fontEngine.GetLetter(_char,GetComponent<Chars3D>());
		}
	}

	public void LoadLetter(GameObject g)
	{
		DestroyImmediate(_letter);
		GameObject ga = Instantiate(g, transform.position, Quaternion.Euler(0,180,0), transform);
		// Instantiate's rotation argument is in world space, so localRotation is set again to make
		// the 180° Y turn relative to this slot.
		ga.transform.localRotation = Quaternion.Euler(0,180,0);
		_letter = ga;

		_letter.GetComponent<MeshRenderer>().material = _fontEngine._fontMaterial;
	}

	public void ClearChar()
	{
		DestroyImmediate(_letter);
		// The query runs again on every pass because DestroyImmediate removes the object at once;
		// the loop also deletes mesh children that _letter does not track.
		while (GetComponentsInChildren<MeshRenderer>().Length > 0)
		{
			DestroyImmediate(GetComponentsInChildren<MeshRenderer>()[0].gameObject);
		}
	}
}
