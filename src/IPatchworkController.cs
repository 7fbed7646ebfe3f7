/*
 * A patchwork of shapes that GameController plays on: it sets the patchwork up, generates it,
 * answers questions about its shapes and shows hints and the tutorial dot over them.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IPatchworkController
{
    Vector2 Setup(bool isMultitheme, bool isStarterFriendly);
    void GenerateNewPatchwork();
    void ClearAnyTemporaryFalseUnic();
    ShapeController GetAnyFlippedToGenerateTemporaryFalseUnic();
    ShapeController GetNextAvailableDoublonShape();
    ShapeController GetRandomNextAvailableDoublonShape();
    ShapeController GetUnicShape();
    int GetNumberOfDoublonOrTemporaryFalseLeft();
    int GetNumberOfIncorrectFlippedDoublon();
    bool HasNoMoreShapeLeft();
    List<ShapeController> GetXRandomDoublonShapes(int nbX);
    void DisplayHint(float hintRadiusInUnit);
    void DisplayStarterHint(float hintRadiusInUnit, bool isLast);
    void RemoveHint();
    void RemoveStarterHint(bool isLast);
    List<ShapeController> GetFlippedDoublonShapes();
    List<ShapeController> GetShapeControllers();
    void TutorialDotAppearAndMoveTo(ShapeController shapeController);
    void TutorialDotMoveAndTouchAt(ShapeController shapeController);
    void TutorialDotDisappear();
    void TutorialDotTouch();
}
