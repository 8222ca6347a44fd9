/*
 * Builds 3D text from a font prefab in edit mode and at runtime. GenerateText clears the glyphs of
 * every Chars3D child, loads the font prefab and caches its glyph objects by name, then stores the
 * text, capped at ten characters and lowercased, in _chars. Each Chars3D then sees that it has no
 * glyph, reads its slot of _chars in its own Update and calls GetLetter, which passes back the
 * template to clone. LoadFont must run before GetLetter can produce anything.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontEngine3D : MonoBehaviour
{
	/// <summary>
	/// Example for the cap: a 14-character entry gives 14 - (14 - 10) = 10, so Remove(10) keeps the
	/// first ten characters.
	/// </summary>
	[Header("Type Here")]
	public string _text;

	/// <summary>
	/// With _customColor set, GenerateText writes _fontColor into this material, so every renderer
	/// that shares it changes color.
	/// </summary>
	[Header("Colors")]
	public Material _fontMaterial;
	public bool _customColor;
	public Color _fontColor;

	public GameObject _font;

	[Header("Characters")]
	int _count;

	/// <summary>
	/// The hidden prefab instance whose children serve as glyph templates. It is private and not
	/// serialized, so it is null after a script reload until LoadFont runs again.
	/// </summary>
	GameObject _loadedFont;

	void Start()
	{

	}

	void Update()
	{
		// Trims the text every Update, including edits made in the Inspector.
		if (_text.Length > 10)
		{
			_text = _text.Remove(_text.Length-(_text.Length-10));
		}

		for (int i = 0; i < 10; i++)
		{
			
		}
	}

	public void LoadFont()
	{
		if (_font != null)
		{
			// The previous instance is destroyed first, so repeated loads do not pile up font
			// copies under this object.
			if (_loadedFont != null)
			{
				DestroyImmediate (_loadedFont);
			}
			GameObject loadedFont = Instantiate (_font.gameObject, transform) as GameObject;
			loadedFont.name = "3D Font";
			_loadedFont = loadedFont;
			// The instance stays active during the lookups, because GameObject.Find returns only
			// active objects.
			_loadedFont.SetActive (true);

			// Glyphs are found by name across the whole scene. Curve through Curve.025 map to a–z,
			// Curve.026 to Curve.034 map to digits 1–9, and Curve.035 maps to 0.
			_a = GameObject.Find ("Curve");
			_b = GameObject.Find ("Curve.001");
			_c = GameObject.Find ("Curve.002");
			_d = GameObject.Find ("Curve.003");
			_e = GameObject.Find ("Curve.004");
			_f = GameObject.Find ("Curve.005");
			_g = GameObject.Find ("Curve.006");
			_h = GameObject.Find ("Curve.007");
			_i = GameObject.Find ("Curve.008");
			_j = GameObject.Find ("Curve.009");
			_k = GameObject.Find ("Curve.010");
			_l = GameObject.Find ("Curve.011");
			_m = GameObject.Find ("Curve.012");
			_n = GameObject.Find ("Curve.013");
			_o = GameObject.Find ("Curve.014");
			_p = GameObject.Find ("Curve.015");
			_q = GameObject.Find ("Curve.016");
			_r = GameObject.Find ("Curve.017");
			_s = GameObject.Find ("Curve.018");
			_t = GameObject.Find ("Curve.019");
			_u = GameObject.Find ("Curve.020");
			_v = GameObject.Find ("Curve.021");
			_w = GameObject.Find ("Curve.022");
			_x = GameObject.Find ("Curve.023");
			_y = GameObject.Find ("Curve.024");
			_z = GameObject.Find ("Curve.025");
			_1 = GameObject.Find ("Curve.026");
			_2 = GameObject.Find ("Curve.027");
			_3 = GameObject.Find ("Curve.028");
			_4 = GameObject.Find ("Curve.029");
			_5 = GameObject.Find ("Curve.030");
			_6 = GameObject.Find ("Curve.031");
			_7 = GameObject.Find ("Curve.032");
			_8 = GameObject.Find ("Curve.033");
			_9 = GameObject.Find ("Curve.034");
			_0 = GameObject.Find ("Curve.035");

			// Curve.036 to Curve.044 map to the nine symbols handled in GetLetter.
			_tire = GameObject.Find ("Curve.036");
			_plus = GameObject.Find ("Curve.037");
			_slash = GameObject.Find ("Curve.038");
			_asterisk = GameObject.Find ("Curve.039");
			_soru = GameObject.Find ("Curve.040");
			_nokta = GameObject.Find ("Curve.041");
			_unlem = GameObject.Find ("Curve.042");
			_virgul = GameObject.Find ("Curve.043");
			_quote = GameObject.Find ("Curve.044");

			// Hiding the instance keeps the template glyphs out of view; only clones made by
			// Chars3D are seen.
			_loadedFont.SetActive (false);
		}
		else
		{
			// Logs and loads nothing when _font is null, and the glyph fields keep their earlier
			// values.
			Debug.Log ("No font selected. Please select a font from 3D Font Engine/Fonts");
		}
	}

	public void GenerateText()
	{
		if (_customColor == true)
		{
			_fontMaterial.color = _fontColor;
		}
		// ClearChar leaves the Chars3D components in place, so the count stays the same through
		// the loop.
		for (int i = 0; i < GetComponentsInChildren<Chars3D>().Length; i++)
		{
			GetComponentsInChildren<Chars3D>()[i].ClearChar();
		}
		// Clearing comes before loading, so each emptied Chars3D retries on its next Update and
		// picks up the new font and _chars.
		LoadFont ();
		if (_text.Length > 10)
		{
			_text = _text.Remove(_text.Length-(_text.Length-10));
		}
		// Lowercasing with the invariant culture lets uppercase input match the a–z glyphs
		// whatever the machine's locale.
		_text = _text.ToLowerInvariant();
		_chars = _text.ToCharArray ();
	}

	/// <summary>
	/// Starts as ten '\0' characters, which match no glyph, so nothing appears before GenerateText
	/// runs.
	/// </summary>
	[HideInInspector]
	public char[] _chars = new char[10];

	public void GetLetter(char let, Chars3D c)
	{
		// Without a loaded font nothing is loaded, and the calling Chars3D tries again next
		// Update.
		if (_loadedFont != null)
		{
			// Characters outside the handled set, such as a space, load nothing and leave that
			// slot empty.
			if (let == 'a')
			{
				c.LoadLetter(_a);
			}
			if (let == 'b')
			{
				c.LoadLetter(_b);
			}
			if (let == 'c')
			{
				c.LoadLetter(_c);
			}
			if (let == 'd')
			{
				c.LoadLetter(_d);
			}
			if (let == 'e')
			{
				c.LoadLetter(_e);
			}
			if (let == 'f')
			{
				c.LoadLetter(_f);
			}
			if (let == 'g')
			{
				c.LoadLetter(_g);
			}
			if (let == 'h')
			{
				c.LoadLetter(_h);
			}
			if (let == 'i')
			{
				c.LoadLetter(_i);
			}
			if (let == 'j')
			{
				c.LoadLetter(_j);
			}
			if (let == 'k')
			{
				c.LoadLetter(_k);
			}
			if (let == 'l')
			{
				c.LoadLetter(_l);
			}
			if (let == 'm')
			{
				c.LoadLetter(_m);
			}
			if (let == 'n')
			{
				c.LoadLetter(_n);
			}
			if (let == 'o')
			{
				c.LoadLetter(_o);
			}
			if (let == 'p')
			{
				c.LoadLetter(_p);
			}
			if (let == 'q')
			{
				c.LoadLetter(_q);
			}
			if (let == 'r')
			{
				c.LoadLetter(_r);
			}
			if (let == 's')
			{
				c.LoadLetter(_s);
			}
			if (let == 't')
			{
				c.LoadLetter(_t);
			}
			if (let == 'u')
			{
				c.LoadLetter(_u);
			}
			if (let == 'v')
			{
				c.LoadLetter(_v);
			}
			if (let == 'w')
			{
				c.LoadLetter(_w);
			}
			if (let == 'x')
			{
				c.LoadLetter(_x);
			}
			if (let == 'y')
			{
				c.LoadLetter(_y);
			}
			if (let == 'z')
			{
				c.LoadLetter(_z);
			}
			if (let == '0')
			{
				c.LoadLetter(_0);
			}
			if (let == '1')
			{
				c.LoadLetter(_1);
			}
			if (let == '2')
			{
				c.LoadLetter(_2);
			}
			if (let == '3')
			{
				c.LoadLetter(_3);
			}
			if (let == '4')
			{
				c.LoadLetter(_4);
			}
			if (let == '5')
			{
				c.LoadLetter(_5);
			}
			if (let == '6')
			{
				c.LoadLetter(_6);
			}
			if (let == '7')
			{
				c.LoadLetter(_7);
			}
			if (let == '8')
			{
				c.LoadLetter(_8);
			}
			if (let == '9')
			{
				c.LoadLetter(_9);
			}
			if (let == '-')
			{
				c.LoadLetter(_tire);
			}
			if (let == '+')
			{
				c.LoadLetter(_plus);
			}
			if (let == '/')
			{
				c.LoadLetter(_slash);
			}
			if (let == '*')
			{
				c.LoadLetter(_asterisk);
			}
			if (let == '?')
			{
				c.LoadLetter(_soru);
			}
			if (let == '.')
			{
				c.LoadLetter(_nokta);
			}
			if (let == '!')
			{
				c.LoadLetter(_unlem);
			}
			if (let == ',')
			{
				c.LoadLetter(_virgul);
			}
			if (let == '"')
			{
				c.LoadLetter(_quote);
			}
		}
	}

	/// <summary>
	/// Clears the glyphs but keeps _text and _chars. If the font is still loaded, each Chars3D
	/// finds itself empty and reloads the same letter on its next Update.
	/// </summary>
	public void ClearText()
	{
		for (int i = 0; i < GetComponentsInChildren<Chars3D>().Length; i++)
		{
			GetComponentsInChildren<Chars3D>()[i].ClearChar();
		}
	}

	/// <summary>
	/// Glyph templates set by LoadFont; a name missing from the scene leaves its field null.
	/// </summary>
	GameObject _a;
	GameObject _b;
	GameObject _c;
	GameObject _d;
	GameObject _e;
	GameObject _f;
	GameObject _g;
	GameObject _h;
	GameObject _i;
	GameObject _j;
	GameObject _k;
	GameObject _l;
	GameObject _m;
	GameObject _n;
	GameObject _o;
	GameObject _p;
	GameObject _q;
	GameObject _r;
	GameObject _s;
	GameObject _t;
	GameObject _u;
	GameObject _v;
	GameObject _w;
	GameObject _x;
	GameObject _y;
	GameObject _z;
	GameObject _1;
	GameObject _2;
	GameObject _3;
	GameObject _4;
	GameObject _5;
	GameObject _6;
	GameObject _7;
	GameObject _8;
	GameObject _9;
	GameObject _0;

	GameObject _tire;
	GameObject _plus;
	GameObject _slash;
	GameObject _asterisk;
	GameObject _soru;
	GameObject _nokta;
	GameObject _unlem;
	GameObject _virgul;
	GameObject _quote;
}
