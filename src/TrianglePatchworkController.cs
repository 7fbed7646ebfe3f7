/*
 * Generates a randomised patchwork puzzle board and answers gameplay queries about its shapes.
 * Setup picks the board size and an odd shape count, then builds a grid of integer-coordinate
 * triangles that is reused while its dimensions stay the same. DrawSomeRandomShapes grows random
 * clusters of adjacent triangles, merges each cluster with Clipper, and builds one ShapeController
 * per cluster: one unique shape plus twin pairs that share a pattern. It also lays a merged
 * background mesh under all shapes. The query, hint and tutorial methods all read the
 * _shapesControllers list that this step fills, so Setup and then GenerateNewPatchwork must run
 * before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using DG.Tweening;
using TriangulatorLib;
using UnityEngine;

public class TrianglePatchworkController : MonoBehaviour, IPatchworkController
{
    /// <summary>
    /// Horizontal distance between grid vertices; odd lines are shifted by half of it (integer
    /// division) to form the triangles.
    /// </summary>
    [SerializeField] private int XShift = 2;
    /// <summary>
    /// Vertical distance between two vertex lines of the grid.
    /// </summary>
    [SerializeField] private int YShift = 2;
    [SerializeField] private Material TriangleMat;
    [SerializeField] private GameObject ShapeContainer;
    [SerializeField] private TutorialDotController _tutorialDotController;

    private const float AUTOWELD_THRESHOLD = .005f;
    private const float AUTOWELD_BUCKETSTEP = 15;
    /// <summary>
    /// Upper bound on triangles merged into one shape by the growth step in DrawSomeRandomShapes.
    /// </summary>
    private const int NB_TRIANGLES_MAX_IN_A_SHAPE = 6;
    private const int NB_TRUE_UNIC = 1;

    private AvailableMaterialsController _availableMaterialsController;

    //TriangleSize
    private int _nbBaseTriangles;

    private int _lineCount;

    //shapes count
    private int _desiredShapeNumber;
    /// <summary>
    /// Probability, checked once per growth step, that a shape absorbs one more neighbouring
    /// triangle.
    /// </summary>
    private float _combinationOdd;

    private List<ShapeController> _shapesControllers;
    /// <summary>
    /// Grid vertices, line by line, (_nbBaseTriangles + 1) per line and (_lineCount + 1) lines.
    /// </summary>
    private Vector3[] PatchworkVertices;
    /// <summary>
    /// Triangles as triples of indices into PatchworkVertices; line l holds indices
    /// l*2*_nbBaseTriangles up to just before (l+1)*2*_nbBaseTriangles.
    /// </summary>
    private int[][] PatchworkTriangles;
    /// <summary>
    /// Holds {_nbBaseTriangles, _lineCount, _desiredShapeNumber} from the last grid build, so
    /// GenerateNewPatchwork can skip rebuilding an unchanged grid.
    /// </summary>
    private int[] lastBuild;
    private HintController _hintController;
    private StarterHintController _starterHintController;

    private void Awake()
    {
        _hintController = ShapeContainer.GetComponentInChildren<HintController>();
        _starterHintController = ShapeContainer.GetComponentInChildren<StarterHintController>();
    }

    public Vector2 Setup(bool isMultitheme, bool isStarterFriendly)
    {
        _availableMaterialsController = new AvailableMaterialsController();
        _availableMaterialsController.Setup(isMultitheme, isStarterFriendly);

        //What should be the max shape count ?
       _desiredShapeNumber = (UserDataManager.NbFilledDeckItem * ScriptableObjectsManager.GameConfig.NbPatternPerDeckItem - UserDataManager.GameCompletion.LevelCollection.NbPatternLockedByProgressInCurrentDeck - 1) * 2 + 1;

        TrianglePatchworkSize size = TrianglePatchworkSetupHelper.GetPreferredSize(_desiredShapeNumber);

        _nbBaseTriangles = size.NbBaseTriangle;
        _lineCount = size.NbLine;

        // Boards with more tiles per shape get higher odds, so shapes grow larger. Example: 40
        // tiles for 13 shapes adds 40 / 13 * 0.1 ≈ 0.31 to the configured base odd.
        _combinationOdd = (float)size.NbTile / (float)_desiredShapeNumber * (float) 0.1 + ScriptableObjectsManager.Settings.TrianglePatchworkCombinationOdd;

        DebugHelper.Log($"PatchworkSize {_nbBaseTriangles}x{_lineCount}, odds to combine {_combinationOdd}");

        BuildPatchworkVerticesAndTriangles();
        lastBuild = new[] { _nbBaseTriangles, _lineCount, _desiredShapeNumber };

        // Board size in world units, which is the same rectangle CalculateHintCenter uses to keep
        // hints on the board.
        return new Vector2(_nbBaseTriangles * XShift, _lineCount * YShift);
    }

    public void GenerateNewPatchwork()
    {
        // The vertex and triangle grid is rebuilt only when a dimension differs from the last
        // build. New random shapes are drawn every time.
        if (lastBuild[0] != _nbBaseTriangles || lastBuild[1] != _lineCount || lastBuild[2] != _desiredShapeNumber)
        {
            BuildPatchworkVerticesAndTriangles();
            lastBuild = new[] { _nbBaseTriangles, _lineCount, _desiredShapeNumber };
        }

        DrawSomeRandomShapes();
    }

    public void UnifyTheme()
    {
        // Takes the theme of the first shape, so _shapesControllers must already be built and
        // non-empty.
        ThemeSO anyUnifiedTheme = _shapesControllers[0].ThemedPattern.Theme;

        foreach (ShapeController shapeController in _shapesControllers)
        {
            shapeController.ChangeTheme(anyUnifiedTheme);
        }
    }

    public void ClearAnyTemporaryFalseUnic()
    {
        // Copied with ToList first, because the loop changes the very flag the filter reads.
        List<ShapeController> temporaryController = _shapesControllers.Where(e => e.IsTemporaryFalseUnic).ToList();
        foreach (ShapeController temp in temporaryController)
        {
            temp.SetBackAsDoublon();
            temp.Doublon.FlipTemporaryFalseGeneratorBackToDoublon();
        }
    }

    /// <summary>
    /// Return the first TemporaryFalseUnic's Doublon
    /// </summary>
    /// <returns></returns>
    public ShapeController GetAnyFlippedToGenerateTemporaryFalseUnic()
    {
        // SingleOrDefault throws if more than one shape is a temporary false unique, so at most
        // one may exist at a time.
        ShapeController unic = _shapesControllers.SingleOrDefault(e => e.IsTemporaryFalseUnic);

        if (unic != null)
        {
            return unic.Doublon;
        }

        return null;
    }

    public ShapeController GetNextAvailableDoublonShape()
    {
        return _shapesControllers.FirstOrDefault(e => e.IsDoublon == true);
    }

    public ShapeController GetRandomNextAvailableDoublonShape()
    {
        List<ShapeController> doublonShapeControllers = _shapesControllers.Where(e => e.IsDoublon == true).ToList();
        if (doublonShapeControllers.Count > 0)
        {
            return doublonShapeControllers[UnityEngine.Random.Range(0, doublonShapeControllers.Count)];
        }
        else
        {
            return null;
        }
    }

    public ShapeController GetUnicShape()
    {
        // Throws unless exactly one shape is the true unique; DrawSomeRandomShapes creates exactly
        // one.
        return _shapesControllers.Single(e => e.IsTrueUnic == true);
    }

    public int GetNumberOfDoublonOrTemporaryFalseLeft()
    {
        // Twins are counted in pairs. Example: 6 doublons and 1 temporary false unique give 6 / 2
        // + 1 = 4.
        int count = _shapesControllers.Count(e => e.IsDoublon == true) / 2;
        count += _shapesControllers.Count(e => e.IsTemporaryFalseUnic == true);
        return count;
    }

    public int GetNumberOfIncorrectFlippedDoublon()
    {
        // Each FlippedToGenerateFalseUnic shape counts as a full 1. Spoiled shapes are counted in
        // half units below.
        int count = _shapesControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedToGenerateFalseUnic);

        int nbDoublonFlippedAtEnd = 0;

        List<ShapeController> incorrectFlippedShapesControllers = _shapesControllers.Where(e => e.Uniqueness == UniquenessEnum.FlippedFalseUnicSpoiled).ToList();
        foreach (ShapeController shapeController in incorrectFlippedShapesControllers)
        {
            // If both twins are spoiled, each adds 1, so the pair adds 2 in total. A lone spoiled
            // shape adds 2 by itself. Either way, the division below counts 1 per pair. Example:
            // one fully spoiled pair plus one lone spoiled shape gives (1 + 1 + 2) / 2 = 2.
            if (shapeController.Doublon.Uniqueness == UniquenessEnum.FlippedFalseUnicSpoiled)
            {
                nbDoublonFlippedAtEnd += 1;
            }
            else
            {
                nbDoublonFlippedAtEnd += 2;
            }
        }

        count += nbDoublonFlippedAtEnd / 2;

        return count;
    }

    public bool HasNoMoreShapeLeft()
    {
        bool hasNoMoreShapeLeft = false;

        // The board is finished only when no pairs or temporary false uniques remain and no shape
        // reports true or false unique.
        int nbDoublonRemaining = GetNumberOfDoublonOrTemporaryFalseLeft();
        if (nbDoublonRemaining == 0)
        {
            int trueOrFalseUnicLeft = _shapesControllers.Count(e => e.IsTrueOrFalseUnic() == true);
            if (trueOrFalseUnicLeft == 0)
            {
                hasNoMoreShapeLeft = true;
            }
        }

        return hasNoMoreShapeLeft;
    }

    /// <summary>
    /// Returns up to nbX doublons, at most one per twin pair. It returns fewer when not enough
    /// pairs are left.
    /// </summary>
    public List<ShapeController> GetXRandomDoublonShapes(int nbX)
    {
        List<ShapeController> randomDoublonShapeControllers = new List<ShapeController>();
        List<ShapeController> doublonShapeControllers = _shapesControllers.Where(e => e.IsDoublon == true).ToList();

        for (int i = 0; i < nbX; i++)
        {
            if (doublonShapeControllers.Count > 0)
            {
                ShapeController randomShapeController = doublonShapeControllers[UnityEngine.Random.Range(0, doublonShapeControllers.Count)];
                if (randomShapeController != null)
                {
                    // Removing the twin as well keeps a later draw from picking the other half of
                    // the same pair.
                    doublonShapeControllers.Remove(randomShapeController); // Remove current doublon
                    doublonShapeControllers.Remove(randomShapeController.Doublon); // Remove its spin
                    randomDoublonShapeControllers.Add(randomShapeController); //Keep the current one
                }
            }
        }

        return randomDoublonShapeControllers;
    }

    /// <summary>
    /// The distance is drawn once. Angles are then tried in random order without repeats until the
    /// point lies strictly inside the board rectangle. Example: unique at (1, 1), distance 3, angle
    /// 0 gives (4, 1), which is kept if the board is wider than 4.
    /// </summary>
    private Vector2 CalculateHintCenter(Vector3 givenUnicCenter, float randomMaxRadius, float randomMinRadius = 1)
    {
        //choose a random distance from given distance and range
        float randomDistance = UnityEngine.Random.Range(randomMinRadius, randomMaxRadius);
        //choose a random angle (0->359) and don't forget to "shift" hint center with givenUnicCenter
        List<int> remainingAngle = new List<int>();
        // Enumerable.Range(0, 359) yields the 359 whole degrees 0 to 358.
        remainingAngle.AddRange(Enumerable.Range(0, 359));

        Vector2 availableHintCenter = new Vector2();
        bool foundAvailableHintCenter = false;
        Vector2 patchworkSize = new Vector2(_nbBaseTriangles * XShift, _lineCount * YShift);

        while (!foundAvailableHintCenter && (remainingAngle.Count > 0))
        {
            int angle = remainingAngle[UnityEngine.Random.Range(0, remainingAngle.Count)];

            availableHintCenter.x = givenUnicCenter.x + randomDistance * Mathf.Cos(Mathf.Deg2Rad * angle);
            availableHintCenter.y = givenUnicCenter.y + randomDistance * Mathf.Sin(Mathf.Deg2Rad * angle);

            if ((availableHintCenter.x > 0 && availableHintCenter.x < patchworkSize.x) &&
                (availableHintCenter.y > 0 && availableHintCenter.y < patchworkSize.y))
            {
                foundAvailableHintCenter = true;
            }
            else
            {
                remainingAngle.Remove(angle);
            }
        }

        // If every angle falls off the board, the hint is centred on the unique shape itself.
        if (!foundAvailableHintCenter)
        {
            DebugHelper.Log("OK CA MARCHE PAS DU TOUT !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            availableHintCenter = givenUnicCenter;
        }

        return availableHintCenter;
    }

    public void DisplayHint(float hintRadiusInUnit)
    {
        ShapeController unicShape = GetUnicShape();
        // GetCenterCoord is in the same coordinates as the board, so the result can be used
        // directly as a local position under the shape container.
        Vector2 hintCenter = CalculateHintCenter(unicShape.GetCenterCoord(), hintRadiusInUnit);
        _hintController.transform.localPosition = new Vector3(hintCenter.x, hintCenter.y, 0);
        _hintController.Display(hintRadiusInUnit);
    }

    public void DisplayStarterHint(float hintRadiusInUnit, bool isLast)
    {
        ShapeController unicShape = GetUnicShape();
        Vector2 hintCenter = CalculateHintCenter(unicShape.GetCenterCoord(), hintRadiusInUnit);
        _starterHintController.transform.localPosition = new Vector3(hintCenter.x, hintCenter.y, 0);
        _starterHintController.Display(hintRadiusInUnit, isLast);
    }

    public void RemoveHint()
    {
        _hintController.Hide();
    }

    public void RemoveStarterHint(bool isLast)
    {
        _starterHintController.Hide(isLast);
    }

    public List<ShapeController> GetFlippedDoublonShapes()
    {
        List<ShapeController> doublonShapeControllers = new List<ShapeController>();
        // Candidates are shapes in the Flipped state. A shape is returned only if its twin is also
        // Flipped, and then only once per pair.
        List<ShapeController> flippedShapeControllers = _shapesControllers.Where(e => e.Uniqueness == UniquenessEnum.Flipped).ToList();

        foreach (ShapeController flippedShape in _shapesControllers)
        {
            if (flippedShapeControllers.Contains(flippedShape))
            {
                if (flippedShape.Doublon.Uniqueness == UniquenessEnum.Flipped)
                {
                    flippedShapeControllers.Remove(flippedShape);
                    // Removing both halves stops the twin from being added again when the loop
                    // reaches it.
                    flippedShapeControllers.Remove(flippedShape.Doublon); // Remove flipped shape and its doublon from candidates
                    doublonShapeControllers.Add(flippedShape);  // Keep the current one
                }
            }
        }

        return doublonShapeControllers;
    }

    public List<ShapeController> GetShapeControllers()
    {
        // Returns the live list, not a copy, so callers see the shapes rebuilt by later draws.
        return _shapesControllers;
    }

    #region Patchworking

    /// <summary>
    /// Returns the indices of triangles that share an edge with the given one: left and right in
    /// the same line, plus one vertical neighbour. Both lines of a shared horizontal edge use the
    /// same index within the line, so the vertical neighbour is ±2*_nbBaseTriangles away.
    /// </summary>
    private List<int> GetIndexOfNeighbours(int triangleIndex)
    {
        List<int> neighbourList = new List<int>();
        int nbTrianglesPerLine = _nbBaseTriangles * 2;

        int indexInLine = triangleIndex % nbTrianglesPerLine;

        //Left neighbour
        if (indexInLine > 0)
        {
            neighbourList.Add(triangleIndex - 1);
        }
        //Right neighbour
        if (indexInLine < nbTrianglesPerLine - 1)
        {
            neighbourList.Add(triangleIndex + 1);
        }

        int lineIndex = Mathf.FloorToInt(triangleIndex / (float)nbTrianglesPerLine);
        // An up triangle has its flat edge on its line's lower vertex row, so it touches the
        // previous line. A down triangle touches the next line. The first and last lines have no
        // neighbour on their outer side.
        bool isUp = IsTriangleUp(indexInLine, lineIndex);

        //Up neighbour
        if (isUp && lineIndex > 0)
        {
            neighbourList.Add(triangleIndex - nbTrianglesPerLine);
        }
        //Down neighbour
        if (!isUp && lineIndex < _lineCount - 1)
        {
            neighbourList.Add(triangleIndex + nbTrianglesPerLine);
        }

        return neighbourList;
    }

    /// <summary>
    /// Up and down alternate along a line, and the pattern inverts on odd lines because those lines
    /// are shifted by half a step.
    /// </summary>
    private bool IsTriangleUp(int triangleIndexInLine, int lineIndex)
    {
        if ((lineIndex % 2) == 0)
        {
            return ((triangleIndexInLine % 2) == 0);
        }
        else
        {
            return ((triangleIndexInLine % 2) == 1);
        }
    }

    private void BuildPatchworkVerticesAndTriangles()
    {
        // Example: 2 base triangles and 1 line give 3 * 2 = 6 vertices and 2 * 2 * 1 = 4
        // triangles.
        int nv = (_nbBaseTriangles + 1) * (_lineCount + 1);

        PatchworkVertices = new Vector3[nv];
        int vi = 0;
        for (int i = 0; i <= _lineCount; i++)
        {
            // Odd lines start half an XShift to the right, which makes equal-height triangles with
            // the line below.
            int x = i % 2 * (XShift / 2);
            int y = i * YShift;

            for (int j = 0; j <= _nbBaseTriangles; j++)
            {
                PatchworkVertices[vi] = new Vector3(x, y, 0);
                x += XShift;
                vi++;
            }
        }

        int nPatchTris = _nbBaseTriangles * 2 * _lineCount;
        PatchworkTriangles = new int[nPatchTris][];
        int nbVerticesPerLine = _nbBaseTriangles + 1;
        int vidx = 0;
        int nbTri = 0;

        for (int l = 0; l < _lineCount; l++)
        {
            for (int s = 0; s < _nbBaseTriangles; s++)
            {
                // Both line parities emit one triangle with its base on the lower vertex row and
                // one with its base on the upper row. Their order is swapped because of the
                // half-step shift.
                if ((l % 2) == 0)
                {
                    PatchworkTriangles[nbTri++] = new int[] { vidx, vidx + nbVerticesPerLine, vidx + 1 };
                    PatchworkTriangles[nbTri++] = new int[] { vidx + 1, vidx + nbVerticesPerLine, vidx + nbVerticesPerLine + 1 };
                }
                else
                {
                    PatchworkTriangles[nbTri++] = new int[] { vidx, vidx + nbVerticesPerLine, vidx + nbVerticesPerLine + 1 };
                    PatchworkTriangles[nbTri++] = new int[] { vidx, vidx + nbVerticesPerLine + 1, vidx + 1 };
                }

                vidx++;
            }

            // Skips the last vertex of each vertex row, so vidx starts the next line at that row's
            // first vertex.
            vidx++;
        }
    }

    /// <summary>
    /// Clipper works on integers, so coordinates are scaled by 100. Vector2ArrayFromClipperPath
    /// divides by 100 to undo it, and integer grid points survive the round trip exactly.
    /// </summary>
    private List<IntPoint> NewClipperPathFromTriangleIndex(int triangleIndex)
    {
        return new List<IntPoint>() {
                    new IntPoint((long)(PatchworkVertices[PatchworkTriangles[triangleIndex][0]].x * 100),
                                (long)(PatchworkVertices[PatchworkTriangles[triangleIndex][0]].y * 100)),
                    new IntPoint((long)(PatchworkVertices[PatchworkTriangles[triangleIndex][1]].x * 100),
                                (long)(PatchworkVertices[PatchworkTriangles[triangleIndex][1]].y * 100)),
                    new IntPoint((long)(PatchworkVertices[PatchworkTriangles[triangleIndex][2]].x * 100),
                                (long)(PatchworkVertices[PatchworkTriangles[triangleIndex][2]].y * 100))
                };
    }

    private Vector2[] Vector2ArrayFromClipperPath(List<IntPoint> p)
    {
        List<Vector2> vArray = new List<Vector2>();
        foreach (IntPoint pv in p)
        {
            vArray.Add(new Vector2((float)pv.X / 100.0f,
                                   (float)pv.Y / 100.0f));
        }
        return vArray.ToArray();
    }
    #endregion

    #region Drawing
    public void DrawSomeRandomShapes()
    {
        int nbShapesToDraw = _desiredShapeNumber;

        // we want to draw some randomly combined triangles, but this will get a weird shape.
        // Combining the union with an offset clipper will round it all up
        List<int> availableTriangleIndexes = new List<int>();
        for (int k = 0; k < _lineCount; k++)
        {
            availableTriangleIndexes.AddRange(Enumerable.Range(k * _nbBaseTriangles * 2, _nbBaseTriangles * 2 - 1));
        }

        List<List<List<IntPoint>>> combinedTriangles = new List<List<List<IntPoint>>>();

        // all combinations paths that will make up our final covering layer
        // these will be offset outward 
        List<List<IntPoint>> combinedShapeOutlinePaths = new List<List<IntPoint>>();

        // Each pass builds one shape: a random seed triangle, then optional neighbours, then union
        // and inward offset.
        while (nbShapesToDraw > 0)
        {
            // the current combination
            List<List<IntPoint>> currentShapes = new List<List<IntPoint>>();

            List<int> electableNeighbours = new List<int>();

            // pick a random triangle
            int triangleIndex = availableTriangleIndexes[UnityEngine.Random.Range(0, availableTriangleIndexes.Count)];
            availableTriangleIndexes.Remove(triangleIndex);

            List<IntPoint> path = NewClipperPathFromTriangleIndex(triangleIndex);
            currentShapes.Add(path);

            // recursively get some of its neighbouring triangles to combine with it
            Action<int> RecursivelyGetTrianglesToCombine = null;
            RecursivelyGetTrianglesToCombine = (currentTriangleIndex) =>
            {
                // Growth continues only while at least nbShapesToDraw triangles remain. Taking one
                // more still leaves a seed for every later shape. Example: with 3 shapes left,
                // including this one, and 3 free triangles, one may be taken, leaving 2 seeds for
                // the other 2 shapes.
                if (availableTriangleIndexes.Count >= nbShapesToDraw && currentShapes.Count < NB_TRIANGLES_MAX_IN_A_SHAPE)
                {
                    // A single failed roll stops the whole shape, not just this branch.
                    bool combine = (UnityEngine.Random.value < _combinationOdd);
                    if (combine)
                    {
                        // add its direct neighbours to a list that will later be fed to this function again
                        List<int> neighbourIndexes = GetIndexOfNeighbours(currentTriangleIndex);
                        foreach (var neighbourIndex in neighbourIndexes)
                        {
                            // electableNeighbours persists across the recursion, so later steps
                            // can also attach to triangles next to earlier members, not only the
                            // newest one.
                            if (availableTriangleIndexes.Contains(neighbourIndex) && !electableNeighbours.Contains(neighbourIndex))
                            {
                                electableNeighbours.Add(neighbourIndex);
                            }
                        }

                        int combineWith = -1;
                        if (electableNeighbours.Count > 1)
                        {
                            combineWith = electableNeighbours[UnityEngine.Random.Range(0, electableNeighbours.Count)];
                        }
                        else if (electableNeighbours.Count == 1)
                        {
                            combineWith = electableNeighbours[0];
                        }

                        if (combineWith != -1)
                        {
                            List<IntPoint> newToCombine =
                                NewClipperPathFromTriangleIndex(combineWith);
                            currentShapes.Add(newToCombine);
                            availableTriangleIndexes.Remove(combineWith);
                            electableNeighbours.Remove(combineWith);

                            RecursivelyGetTrianglesToCombine(combineWith);
                        }
                    }
                }
            };
            RecursivelyGetTrianglesToCombine(triangleIndex);

            // build and store the shape
            List<List<IntPoint>> unionResult = new List<List<IntPoint>>();
            Clipper unionClipper = new Clipper();
            unionClipper.AddPaths(currentShapes, PolyType.ptClip, true);
            // Every triangle is added as a closed clip path, so the union merges the cluster into
            // its outline. Triangles sharing edges make a single polygon.
            unionClipper.Execute(ClipType.ctUnion, unionResult);

            // The un-shrunk outlines are kept for the background layer built after the loop.
            combinedShapeOutlinePaths.AddRange(unionResult);

            List<List<IntPoint>> inwardOffsetResult = new List<List<IntPoint>>();
            // The constructor's first argument is Clipper's miter limit and 0.25 is its arc
            // tolerance. The negative delta at Execute shrinks the shape so neighbouring shapes
            // show a gap.
            ClipperOffset inwardOffsetClipper = new ClipperOffset(ScriptableObjectsManager.Settings.TriangleOffsetInwardx100, .25f);
            inwardOffsetClipper.AddPaths(unionResult, JoinType.jtMiter, EndType.etClosedPolygon);
            inwardOffsetClipper.Execute(ref inwardOffsetResult, -ScriptableObjectsManager.Settings.TriangleOffsetInwardx100);

            combinedTriangles.Add(inwardOffsetResult);

            nbShapesToDraw -= 1;
        }

        // this is the basis for a shape outline that's going to cover the area where the main shape will be 
        // we want the shape to rise up from that layer so it needs to be bigger
        // and of course we don't CHEAT by looking at the shape to guess something so we need to the shape to be sticking out off and over the existing overlay
        List<List<IntPoint>> mergedShapeOutlinePaths = new List<List<IntPoint>>();
        Clipper mergeClipper = new Clipper();
        mergeClipper.AddPaths(combinedShapeOutlinePaths, PolyType.ptClip, true);
        // All shape outlines are merged into one region. Any parts of the board that no shape
        // covers stay open as holes in the result.
        mergeClipper.Execute(ClipType.ctUnion, mergedShapeOutlinePaths);

        // we need to offset this shape to the outside so it's rounded
        // and increase the size so it covers the main shape entirely when we move the main shape away (and the coverage shape up)
        List<List<IntPoint>> mergedInflatedOffsetPaths = new List<List<IntPoint>>();
        ClipperOffset mergedInflatedOffsetClipper = new ClipperOffset(ScriptableObjectsManager.Settings.TriangleOffsetOutwardx100, .25f);
        mergedInflatedOffsetClipper.AddPaths(mergedShapeOutlinePaths, JoinType.jtMiter, EndType.etClosedPolygon);
        // A positive delta grows the merged region so it reaches past every shape's edge.
        mergedInflatedOffsetClipper.Execute(ref mergedInflatedOffsetPaths, ScriptableObjectsManager.Settings.TriangleOffsetOutwardx100);

        foreach (var path in mergedInflatedOffsetPaths)
        {
            GameObject gameObject = new GameObject();
            MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
            MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
            gameObject.name = "MergedShape";

            Vector2[] v = Vector2ArrayFromClipperPath(path);
            Triangulator triangulator = new Triangulator(v);
            int[] triangulatorIndices = triangulator.Triangulate();

            Mesh mesh = meshFilter.mesh;
            // The 2D Clipper points are used as mesh vertices at z 0, with the triangulator's
            // indices.
            mesh.vertices = v.ConvertToVector3Array(0);
            mesh.triangles = triangulatorIndices;
            mesh.uv = MeshHelper.CreateFlatGeometryUVs(mesh.vertices);

            // for holes, we want a black shape
            meshRenderer.material = (Clipper.Orientation(path) ? ScriptableObjectsManager.MaterialLibrary.PatchworkTriangleBG : ScriptableObjectsManager.MaterialLibrary.PatchworkTriangleBGHoles);

            // add some name on holes
            if (!Clipper.Orientation(path))
            {
                // A component's name is its GameObject's name, so this renames the object to
                // "MergedShape (hole)".
                meshRenderer.name += " (hole)";
            }

            //----------------------
            // some render properties
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            meshRenderer.receiveShadows = false;
            meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            //--------------------

            gameObject.transform.SetParent(ShapeContainer.transform);
            // Moves the background 0.1 along z, off the plane of the shapes built at z 0.
            gameObject.transform.Translate(0, 0, .1f);
        }

        // offsetted outline paths for ALL diff shapes
        // at this point, each path knows exactly where its offset within the pattern
        _shapesControllers = new List<ShapeController>();
        List<List<List<IntPoint>>> selectablePathList = combinedTriangles;

        //Select unical one...
        int id = UnityEngine.Random.Range(0, combinedTriangles.Count);

        ThemedPattern uniquePattern = _availableMaterialsController.PopNextRandomAvailablePattern();

        // for selection, this offset is the one the user will see
        List<List<IntPoint>> offsetResult = new List<List<IntPoint>>();
        ClipperOffset offsetClipper = new ClipperOffset(ScriptableObjectsManager.Settings.TriangleSelectionOffsetOutwardx100, .25f);
        offsetClipper.AddPaths(selectablePathList[id], JoinType.jtMiter, EndType.etClosedPolygon);
        // The selection offset grows the shrunk shape back outward for the outline the player
        // sees. Only the first resulting path is used, both here and for the shape mesh.
        offsetClipper.Execute(ref offsetResult, ScriptableObjectsManager.Settings.TriangleSelectionOffsetOutwardx100);
        ShapeController unic = BuildShape(selectablePathList[id][0], offsetResult[0], uniquePattern, id, true);

        // The unique shape is always first in _shapesControllers.
        _shapesControllers.Add(unic);

        //Select lil' twins...
        ThemedPattern randomPattern = _availableMaterialsController.PopNextRandomAvailablePattern();

        bool needANewPattern = false;
        ShapeController toDuplicate = null;
        // Non-unique shapes are paired in index order: the first of each pair is stored, the
        // second links both ways and a new pattern is popped. With an odd total, the remaining
        // count is even, so every shape gets a twin.
        for (int i = 0; i < selectablePathList.Count; i++)
        {
            if (i != id)
            {
                // for selection, this offset is the one the user will see
                List<List<IntPoint>> secondOffsetResult = new List<List<IntPoint>>();
                ClipperOffset secondOffsetClipper = new ClipperOffset(ScriptableObjectsManager.Settings.TriangleSelectionOffsetOutwardx100, .25f);
                secondOffsetClipper.AddPaths(selectablePathList[i], JoinType.jtMiter, EndType.etClosedPolygon);
                secondOffsetClipper.Execute(ref secondOffsetResult, ScriptableObjectsManager.Settings.TriangleSelectionOffsetOutwardx100);
                ShapeController shape = BuildShape(selectablePathList[i][0], secondOffsetResult[0], randomPattern, i, false);

                if (needANewPattern)
                {
                    toDuplicate.SetupDoublon(shape);
                    shape.SetupDoublon(toDuplicate);
                    randomPattern = _availableMaterialsController.PopNextRandomAvailablePattern();
                    needANewPattern = false;
                }
                else
                {
                    toDuplicate = shape;
                    needANewPattern = true;
                }

                _shapesControllers.Add(shape);
            }
        }
    }

    /// <summary>
    /// Builds three objects: a hidden outline mesh, a shape mesh with a collider for picking, and a
    /// pivot parent with the Animator. It returns the ShapeController placed on the shape mesh.
    /// </summary>
    private ShapeController BuildShape(List<IntPoint> path, List<IntPoint> outlinePath, ThemedPattern pattern, int id, bool isUnic)
    {
        #region The coordinate outline for coverage
        GameObject outlineMeshObject = new GameObject();
        MeshFilter outlineMeshFilter = outlineMeshObject.AddComponent<MeshFilter>();
        MeshRenderer outlineMeshRenderer = outlineMeshObject.AddComponent<MeshRenderer>();
        outlineMeshObject.name = ((isUnic) ? "Unic" : string.Empty) + "Outline_" + id + "_";
        // With no parent yet, this local z of 0.1 is also the world position. The later SetParent
        // keeps it.
        outlineMeshObject.transform.localPosition = new Vector3(0, 0, .1f);

        Vector2[] outlineVector2 = Vector2ArrayFromClipperPath(outlinePath);
        Triangulator outlineTriangulator = new Triangulator(outlineVector2);
        int[] outlineTriangulatorIndices = outlineTriangulator.Triangulate();

        Mesh outlineMesh = outlineMeshFilter.mesh;
        outlineMesh.vertices = outlineVector2.ConvertToVector3Array(0);
        outlineMesh.triangles = outlineTriangulatorIndices;

        // The outline starts hidden, and the ShapeController receives it through Setup.
        outlineMeshObject.SetActive(false);

        outlineMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.Outline;

        //----------------------
        // some render properties
        outlineMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        outlineMeshRenderer.receiveShadows = false;
        outlineMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        outlineMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        //--------------------

        #endregion

        #region The good triangle
        GameObject meshObject = new GameObject();
        MeshFilter meshFilter = meshObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = meshObject.AddComponent<MeshRenderer>();
        meshObject.name = ((isUnic) ? "Unic" : string.Empty) + "Shape_" + id + "_";

        Vector2[] pointsArray = Vector2ArrayFromClipperPath(path);
        Triangulator p_triangulator = new Triangulator(pointsArray);
        int[] triangulatorIndices = p_triangulator.Triangulate();

        Mesh mesh = meshFilter.mesh;
        mesh.vertices = pointsArray.ConvertToVector3Array(0);
        mesh.triangles = triangulatorIndices;

        // Added after the mesh is assigned, so the collider takes that mesh from the MeshFilter.
        meshObject.AddComponent<MeshCollider>();
        #endregion

        GameObject shapeObject = new GameObject();
        // The pivot sits at the shape's bounds centre. Reparenting the meshes keeps their world
        // positions, so the Animator on the pivot scales or rotates around the shape's centre.
        shapeObject.transform.position = mesh.bounds.center;
        shapeObject.name = meshObject.name + "pivot";
        meshObject.transform.SetParent(shapeObject.transform);
        outlineMeshObject.transform.SetParent(shapeObject.transform);

        Animator shapeAnimator = shapeObject.AddComponent<Animator>();
        shapeAnimator.runtimeAnimatorController = ScriptableObjectsManager.PrefabLibrary.ShapeAnimator;
        shapeObject.transform.SetParent(ShapeContainer.transform);

        ShapeController shapeController = meshObject.AddComponent<ShapeController>();
        shapeController.Setup(id, pattern, isUnic, outlineMeshObject);

        return shapeController;
    }

    public void TutorialDotAppearAndMoveTo(ShapeController shapeController)
    {
        _tutorialDotController.gameObject.SetActive(true);
        // The tutorial dot always enters from this fixed board point before it moves to the
        // shape's centre.
        Vector3 from = new Vector3(3, 5, 0);
        _tutorialDotController.AppearAtAndMoveTo(from, shapeController.GetCenterCoord());
    }

    public void TutorialDotMoveAndTouchAt(ShapeController shapeController)
    {
        _tutorialDotController.MoveAndTouchAt(shapeController.GetCenterCoord());
    }

    public void TutorialDotDisappear()
    {
        _tutorialDotController.Disappear();
    }

    public void TutorialDotTouch()
    {
        _tutorialDotController.Touch();
    }
    #endregion
}
