/*
 * What the tutorial start or continue panel explains.
 */
public enum TutorialStartOrContinuePanelModeEnum
{
    FirstStart,
    FirstStartWithTimer,
    FirstStartWithCrazyFlip,
    FirstStartWithBooster,
    ExplainFlip,
    ExplainMistake
}
