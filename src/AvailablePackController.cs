/*
 * Holds one pack's patterns under a single theme and hands them out in random order without
 * repeats, each one wrapped with that theme.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailablePackController
{
    private PatternPackSO _packSO;

    private int _availableMaterialCount;

    List<AvailablePatternController> _availablePatterns;
    private ThemeSO _theme;

    public AvailablePackController(PatternPackSO pack, ThemeSO theme)
    {
        _availablePatterns = new List<AvailablePatternController>();
        _availableMaterialCount = 0;
        _theme = theme;

        foreach (PatternSO pattern in pack.Patterns)
        {
            AvailablePatternController patternController = new AvailablePatternController(pattern);
            _availablePatterns.Add(patternController);
            // The count is fixed here and does not fall as patterns are popped.
            _availableMaterialCount++;
        }

    }

    public int AvailableMaterialCount => _availableMaterialCount;


    public ThemedPattern PopNextRandomAvailablePattern()
    {
        // The integer Random.Range excludes its max, so the index is valid while patterns remain.
        // On an empty list, index 0 throws, so check HasAvailablePatternLeft first.
        AvailablePatternController pattern = _availablePatterns[Random.Range(0, _availablePatterns.Count)];
        // Each controller is a distinct instance, so Remove takes out exactly the one picked.
        _availablePatterns.Remove(pattern);
        return new ThemedPattern(pattern, _theme);
    }

    public bool HasAvailablePatternLeft => _availablePatterns.Count > 0;
}
