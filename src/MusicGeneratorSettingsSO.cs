/*
 * Music generator settings: note and tempo ranges, theme patterns, pattern chances and instruments.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MusicGeneratorSettingsSO", menuName = "Music Generator Settings SO")]
public class MusicGeneratorSettingsSO : ScriptableObject
{
    /// <summary>
    /// Field initialisers are only the starting values of a newly created asset. Values saved in an
    /// existing asset take their place.
    /// </summary>
    [SerializeField] private int _minBaseNote = 48;
    [SerializeField] private int _maxBaseNote = 60;
    /// <summary>
    /// Each min and max pair bounds a range that the generator picks from. The asset stores them as
    /// plain numbers with no link between them.
    /// </summary>
    [SerializeField] private int _minTempo = 90;
    [SerializeField] private int _maxTempo = 120;
    [SerializeField] private int _nbBeatDivisions = 4;
    [SerializeField] private int _themeTempo = 100;
    [SerializeField] private int _menuThemeTempo = 90;
    /// <summary>
    /// The game theme and the menu theme each have one fixed pattern and their own tempo, separate
    /// from the tempo range above.
    /// </summary>
    [SerializeField] private MusicPattern _themePattern;
    [SerializeField] private MusicPattern _menuThemePattern;
    /// <summary>
    /// Both chances default to 0.3. Nothing in this class ties them to each other or to the pattern
    /// lists.
    /// </summary>
    [SerializeField] private float _pctChanceToPlayArpPattern = 0.3f;
    [SerializeField] private float _pctChanceToPlayNewPattern = 0.3f;
    /// <summary>
    /// Lists are initialised so an asset with nothing set gives empty lists rather than null. The
    /// getters hand out the lists themselves.
    /// </summary>
    [SerializeField] private List<MusicPattern> _arpPatterns = new List<MusicPattern>();
    [SerializeField] private List<MusicPattern> _patterns = new List<MusicPattern>();
    [SerializeField] private List<Instrument> _instruments = new List<Instrument>();

    public int MinBaseNote { get { return _minBaseNote; } }
    public int MaxBaseNote { get { return _maxBaseNote; } }
    public int MinTempo { get { return _minTempo; } }
    public int MaxTempo { get { return _maxTempo; } }
    public int NbBeatDivisions { get { return _nbBeatDivisions; } }
    public int ThemeTempo { get { return _themeTempo; } }
    public int MenuThemeTempo { get { return _menuThemeTempo; } }
    public MusicPattern ThemePattern { get { return _themePattern; } }
    public MusicPattern MenuThemePattern { get { return _menuThemePattern; } }
    public float PctChanceToPlayArpPattern { get { return _pctChanceToPlayArpPattern; } }
    public float PctChanceToPlayNewPattern { get { return _pctChanceToPlayNewPattern; } }
    public List<MusicPattern> ArpPatterns { get { return _arpPatterns; } }
    public List<MusicPattern> Patterns { get { return _patterns; } }
    public List<Instrument> Instruments { get { return _instruments; } }
}
