/*
 * The player's progress through the tutorial: the step reached (one per finished normal game) and
 * what has been learned or given along the way. ResetStep replays a step from its start by
 * forgetting what was learned during it.
 */
using System;

[Serializable]
public class Tutorial
{
    public int Step;

    public bool HasLearnedTrueUnicSelection;
    public bool HasLearnedTrueUnicDoubleTap;
    public bool HasLearnedNewUnicGeneration;
    public bool HasTrainedTrueUnicDoubleTap;
    public bool HasLearnedToRepairMistake;
    public bool HasLearnedFlip;
    public bool HasLearnedAboutTemporaryFlip;
    public bool HasLearnedAboutUnicRush;
    public bool HasLearnedAboutCrazyFlip;
    public bool HasLearnedToAddPackInDeck;
    public bool HasLearnedToSwapPackInDeck;
    public bool HasGivenFreeBoosters;

    public void MoveToNextStep()
    {
        Step++;
    }

    public void ResetStep(int step)
    {
        Step = step;
        if (step == 0)
        {
            HasLearnedTrueUnicSelection = false;
            HasLearnedTrueUnicDoubleTap = false;
            HasLearnedNewUnicGeneration = false;
            HasTrainedTrueUnicDoubleTap = false;
            HasLearnedToRepairMistake = false;
        }
        else if (step == 1)
        {
            HasLearnedFlip = false;
        }
    }
}
