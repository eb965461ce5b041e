/*
 * Builds colour palettes from the pixel rows of a texture and recolours the camera, board tiles,
 * text and UI sprites to the chosen one. Awake reads one Palette per row, and Start collects the
 * objects to recolour by tag through linkObjects. Start then applies the palette index saved under
 * "palette", defaulting to 1. setPaletteColors saves its index, swaps the colour and white icon
 * variants and writes every colour; nextPalette steps through the palettes and wraps to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class ColorPalette : MonoBehaviour
{
    /// <summary>
    /// One palette's colours, each taken from a fixed pixel column of its row in image.
    /// </summary>
    public struct Palette
    {
        public Color cameraBg;
        public Color tileLight;
        public Color tileDark;
        public Color tileRecentMove;
        public Color tileLegalMove;
        public Color tileGrid;
        public Color whiteOutline;
        public Color whiteCore;
        public Color blackOutline;
        public Color blackCore;
        public Color textColor;
        public Color invertedTextColor;
        public Color coloredTextColor;

        public Color selectedPieceColor;
        public Color checkedPieceColor;

        public Color tookPieceColor;
    }

    /// <summary>
    /// Must be readable for GetPixel; each row is one palette, and columns 3 and 9 are not read.
    /// </summary>
    public Texture2D image;

    public Camera mainCamera;
    public SpriteRenderer attemptsBlocker;
    public cgSquareScript[] darkTiles;
    public cgSquareScript[] lightTiles;
    public TextMeshPro[] text;
    public TextMeshPro[] invertedText;
    public SpriteRenderer[] UI;
    public SpriteRenderer[] invertedUI;
    public TextMeshPro[] grid;
    public SpriteRenderer[] backings;

    /// <summary>
    /// Assigned in the Inspector; unlike the other arrays, linkObjects does not refill it.
    /// </summary>
    public SpriteRenderer[] invertedUIBackup;

    [HideInInspector]
    public List<Palette> palettes;

    public int curPalette;

    //----------------------
    // links
    //----------------------

    public GameObject colorGPGS;
    public GameObject whiteGPGS;
    public GameObject colorMoreGames;
    public GameObject whiteMoreGames;
    public GameObject colorAchievements;
    public GameObject whiteAchievements;
    public GameObject colorLeaderboards;
    public GameObject whiteLeaderboards;

    //----------------------
    // builtins
    //----------------------

    // called upon load - REQUIRED
    void Awake()
    {
        palettes = new List<Palette>();

        // Rows are read top down, and GetPixel's y of 0 is the bottom row, so palettes[0] comes
        // from the top row. A 6-pixel-tall image gives palettes 0 to 5 from rows 5 down to 0.
        for (int i = image.height - 1; i >= 0; i--)
        {
            Palette newPalette = new Palette();
            newPalette.cameraBg = image.GetPixel(0, i);
            newPalette.tileLight = image.GetPixel(1, i);
            newPalette.tileDark = image.GetPixel(2, i);
            newPalette.tileRecentMove = image.GetPixel(4, i);
            newPalette.tileLegalMove = image.GetPixel(5, i);
            newPalette.selectedPieceColor = image.GetPixel(6, i);
            newPalette.checkedPieceColor = image.GetPixel(7, i);
            newPalette.tookPieceColor = image.GetPixel(8, i);
            newPalette.tileGrid = image.GetPixel(10, i);
            newPalette.whiteOutline = image.GetPixel(11, i);
            newPalette.whiteCore = image.GetPixel(12, i);
            newPalette.blackOutline = image.GetPixel(13, i);
            newPalette.blackCore = image.GetPixel(14, i);
            newPalette.textColor = image.GetPixel(15, i);
            newPalette.invertedTextColor = image.GetPixel(16, i);
            newPalette.coloredTextColor = image.GetPixel(17, i);

            palettes.Add(newPalette);
        }
    }

    // called upon load - OPTIONAL
    void Start()
    {
        linkObjects();

        // The saved index must be below palettes.Count, or indexing palettes in setPaletteColors
        // throws.
        setPaletteColors(PlayerPrefs.GetInt("palette", 1));
    }

    //----------------------
    // functions
    //----------------------

    // goes to the next palette in the selection
    // is called from the button
    void nextPalette()
    {
        curPalette++;

        // Wraps after the last palette: with 6 palettes, 5 goes to 0.
        if (curPalette == palettes.Count)
        {
            curPalette = 0;
        }

        setPaletteColors(curPalette);
    }


    // loads in all of the objects in the scene that need to change colors
    void linkObjects()
    {
        // FindGameObjectsWithTag returns only active objects, so tagged objects that are inactive
        // at Start are never recoloured. Each tagged object needs the named component, because the
        // loops use the result without a null check.
        var lightTilesGO = GameObject.FindGameObjectsWithTag("LightTile");
        lightTiles = new cgSquareScript[lightTilesGO.Length];
        for (int i = 0; i < lightTilesGO.Length; i++)
        {
            lightTiles[i] = lightTilesGO[i].GetComponent<cgSquareScript>();
        }

        var darkTilesGO = GameObject.FindGameObjectsWithTag("DarkTile");
        darkTiles = new cgSquareScript[darkTilesGO.Length];
        for (int i = 0; i < darkTilesGO.Length; i++)
        {
            darkTiles[i] = darkTilesGO[i].GetComponent<cgSquareScript>();
        }

        var textGO = GameObject.FindGameObjectsWithTag("Text");
        text = new TextMeshPro[textGO.Length];
        for (int i = 0; i < textGO.Length; i++)
        {
            text[i] = textGO[i].GetComponent<TextMeshPro>();
        }

        var invTextGO = GameObject.FindGameObjectsWithTag("InvertedText");
        invertedText = new TextMeshPro[invTextGO.Length];
        for (int i = 0; i < invTextGO.Length; i++)
        {
            invertedText[i] = invTextGO[i].GetComponent<TextMeshPro>();
        }

        var UIGO = GameObject.FindGameObjectsWithTag("UI");
        UI = new SpriteRenderer[UIGO.Length];
        for (int i = 0; i < UIGO.Length; i++)
        {
            UI[i] = UIGO[i].GetComponent<SpriteRenderer>();
        }

        var invertedUIGO = GameObject.FindGameObjectsWithTag("InvertedUI");
        invertedUI = new SpriteRenderer[invertedUIGO.Length];
        for (int i = 0; i < invertedUIGO.Length; i++)
        {
            invertedUI[i] = invertedUIGO[i].GetComponent<SpriteRenderer>();
        }

        var gridGO = GameObject.FindGameObjectsWithTag("Grid");
        grid = new TextMeshPro[gridGO.Length];
        for (int i = 0; i < gridGO.Length; i++)
        {
            grid[i] = gridGO[i].GetComponent<TextMeshPro>();
        }

        var backingGO = GameObject.FindGameObjectsWithTag("ColoredBacking");
        backings = new SpriteRenderer[backingGO.Length];
        for (int i = 0; i < backingGO.Length; i++)
        {
            backings[i] = backingGO[i].GetComponent<SpriteRenderer>();
        }
    }

    // applies the colors from the palettes list to the objects in the scene
    // is called from nextPalette
    public void setPaletteColors(int curPalette)
    {
        // The parameter shadows the field, hence this.
        this.curPalette = curPalette;

        // Saved immediately, so Start restores this palette on the next launch.
        PlayerPrefs.SetInt("palette", curPalette);
        PlayerPrefs.Save();

        // Palettes 1 to 4 show the colour variants of the four link icons; every other index shows
        // the white variants.
        if (curPalette == 1 || curPalette == 2 || curPalette == 3 || curPalette == 4)
        {
            colorGPGS.SetActive(true);
            whiteGPGS.SetActive(false);

            colorMoreGames.SetActive(true);
            whiteMoreGames.SetActive(false);

            colorAchievements.SetActive(true);
            whiteAchievements.SetActive(false);

            colorLeaderboards.SetActive(true);
            whiteLeaderboards.SetActive(false);
        }
        else
        {
            colorGPGS.SetActive(false);
            whiteGPGS.SetActive(true);

            colorMoreGames.SetActive(false);
            whiteMoreGames.SetActive(true);

            colorAchievements.SetActive(false);
            whiteAchievements.SetActive(true);

            colorLeaderboards.SetActive(false);
            whiteLeaderboards.SetActive(true);
        }
        

        mainCamera.backgroundColor = palettes[curPalette].cameraBg;
        // The blocker takes the background colour, but its alpha is fixed at 0.858.
        attemptsBlocker.color = palettes[curPalette].cameraBg;
        Color c = attemptsBlocker.color;
        c.a = 0.858f;
        attemptsBlocker.color = c;

        foreach (var backing in backings)
        {
            backing.color = palettes[curPalette].cameraBg;
        }

        foreach (cgSquareScript square in darkTiles)
        {
            square.myRenderer.color = palettes[curPalette].tileDark;
            square.startColor = palettes[curPalette].tileDark;
            square.legalMoveToColor = palettes[curPalette].tileLegalMove;
            square.recentMoveColor = palettes[curPalette].tileRecentMove;

            square.checkedPieceColor = palettes[curPalette].checkedPieceColor;
            square.selectedPieceColor = palettes[curPalette].selectedPieceColor;
            square.tookPieceColor = palettes[curPalette].tookPieceColor;
        }

        // Same highlight colours as the dark loop; only the base tile colour differs.
        foreach (cgSquareScript square in lightTiles)
        {
            square.myRenderer.color = palettes[curPalette].tileLight;
            square.startColor = palettes[curPalette].tileLight;
            square.legalMoveToColor = palettes[curPalette].tileLegalMove;
            square.recentMoveColor = palettes[curPalette].tileRecentMove;

            square.checkedPieceColor = palettes[curPalette].checkedPieceColor;
            square.selectedPieceColor = palettes[curPalette].selectedPieceColor;
            square.tookPieceColor = palettes[curPalette].tookPieceColor;
        }

        foreach (TextMeshPro label in text)
        {
            Color col = palettes[curPalette].textColor;
            // Text keeps its current alpha, so labels faded elsewhere stay faded and only RGB
            // changes; the UI sprites below take textColor including its alpha.
            col.a = label.color.a;
            label.color = col;
        }

        foreach (TextMeshPro label in invertedText)
        {
            Color col = palettes[curPalette].invertedTextColor;
            col.a = label.color.a;
            label.color = col;
        }

        foreach (var render in UI)
        {
            render.color = palettes[curPalette].textColor;
        }

        foreach(var render in invertedUI)
        {
            Color col = palettes[curPalette].invertedTextColor;
            col.a = render.color.a;
            render.color = col;
        }

        foreach(var render in invertedUIBackup)
        {
            Color col = palettes[curPalette].invertedTextColor;
            col.a = render.color.a;
            render.color = col;
        }

        foreach (TextMeshPro label in grid)
        {
            var p = palettes[curPalette];
            // A fully transparent grid colour hides the grid labels entirely rather than drawing
            // them invisible.
            if (p.tileGrid.a == 0)
            {
                label.gameObject.SetActive(false);
            }
            else
            {
                label.gameObject.SetActive(true);
                label.color = palettes[curPalette].tileGrid;
            }
        }
    }
}
