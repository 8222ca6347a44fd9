// Stand-in for TextMesh Pro's texts (package not available here): TMP_Text, TextMeshProUGUI, TextMeshPro (3D),
// font assets, alignment and style enums. Texts keep what is set and report it back; textInfo counts the parsed
// characters (rich-text tags stripped); nothing is drawn. Font assets are plain objects, so a missing font loads
// as a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535,
    }

    public abstract class TMP_Asset : UnityEngine.Object
    {
        public int hashCode;
        public Material material;
    }

    public class TMP_FontAsset : TMP_Asset { }

    public static class TMP_Settings
    {
        static TMP_FontAsset s_Default;
        public static TMP_FontAsset defaultFontAsset => s_Default ??= new TMP_FontAsset { name = "LiberationSans SDF", material = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = "LiberationSans SDF Material" } };
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public bool isVisible;
        public int lineNumber;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spaceCount;
        public int wordCount;
        public int lineCount;
        public int materialCount = 1;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];

        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }

        internal void Fill(string parsed)
        {
            characterCount = parsed.Length;
            spaceCount = parsed.Count(char.IsWhiteSpace);
            wordCount = parsed.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
            // Counts only '\n' breaks. TextMesh Pro also counts the lines that word wrapping
            // creates, so wrapped text reports more lines there.
            lineCount = parsed.Length == 0 ? 0 : parsed.Split('\n').Length;
            characterInfo = new TMP_CharacterInfo[parsed.Length];
            int line = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                characterInfo[i] = new TMP_CharacterInfo { character = parsed[i], index = i, isVisible = !char.IsWhiteSpace(parsed[i]), lineNumber = line };
                if (parsed[i] == '\n') line++;
            }
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// Strips anything shaped like a tag. TextMesh Pro removes only tags it recognises and
        /// shows unknown ones as literal text.
        /// </summary>
        static readonly Regex Tags = new Regex(@"<\/?[a-zA-Z#=\-][^<>]*>", RegexOptions.Compiled);

        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [NonSerialized] TMP_TextInfo m_textInfo;
        [NonSerialized] string m_parsedFor;

        public virtual string text
        {
            get => m_text;
            set
            {
                value ??= "";
                if (m_text == value) return;
                m_text = value;
                havePropertiesChanged = true;
            }
        }
        public TMP_FontAsset font { get => m_fontAsset; set { m_fontAsset = value; if (value != null && value.material != null) m_sharedMaterial = value.material; } }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset?.material; set => m_sharedMaterial = value; }
        public override Material material { get => fontSharedMaterial ?? base.material; set => fontSharedMaterial = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public bool richText { get => m_isRichText; set { m_isRichText = value; havePropertiesChanged = true; } }
        public Vector4 margin { get => m_margin; set => m_margin = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public Color32 outlineColor { get => m_outlineColor; set => m_outlineColor = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        /// <summary>
        /// Nothing in this stub ever clears this flag, while TextMesh Pro resets it after
        /// rebuilding the mesh.
        /// </summary>
        public bool havePropertiesChanged { get; set; }

        public TMP_TextInfo textInfo
        {
            get
            {
                var parsed = GetParsedText();
                if (m_textInfo == null || m_parsedFor != parsed)
                {
                    m_textInfo ??= new TMP_TextInfo(this);
                    m_textInfo.Fill(parsed);
                    m_parsedFor = parsed;
                }
                return m_textInfo;
            }
        }

        // No glyph metrics: an estimate from the font size, half an em per character.
        public float preferredWidth => GetPreferredValues().x;
        public float preferredHeight => GetPreferredValues().y;
        public Vector2 GetPreferredValues() => GetPreferredValues(m_text);
        public Vector2 GetPreferredValues(string text)
        {
            var lines = Parse(text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * m_fontSize * 0.5f, lines.Length * m_fontSize * 1.2f);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_fontAsset == null) font = TMP_Settings.defaultFontAsset;
        }

        string Parse(string s) => m_isRichText ? Tags.Replace(s, "") : s;
        public string GetParsedText() => Parse(m_text);

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();
        public void SetText(char[] sourceText) => text = sourceText == null ? "" : new string(sourceText);
        public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);

        // TMP's numeric format: {i} prints the value, {i:N} with N decimals.
        static string Format(string format, params float[] args) =>
            Regex.Replace(format ?? "", @"\{(\d)(?::(\d+))?\}", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                return m.Groups[2].Success
                    ? args[i].ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture)
                    : args[i].ToString(CultureInfo.InvariantCulture);
            });

        public void SetVerticesDirty(bool dummy) { }
        public void CrossFadeAlpha(float alpha, float duration) => CrossFadeAlpha(alpha, duration, true);
    }

    public class TextMeshProUGUI : TMP_Text { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        public Renderer renderer => GetComponent<Renderer>();
        public int sortingOrder { get => renderer != null ? renderer.sortingOrder : 0; set { if (renderer != null) renderer.sortingOrder = value; } }
        public int sortingLayerID { get => renderer != null ? renderer.sortingLayerID : 0; set { if (renderer != null) renderer.sortingLayerID = value; } }
    }
}
