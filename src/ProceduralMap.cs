/*
 * Generates a square city map as a grid of cells and then lays it out in the scene one cell at a
 * time. Start picks a random size and spawn chances from the chosen MapSize. StartMapGeneration
 * builds a ProceduralCell grid by painting layers in a fixed order (biomes, CBD, suburbs, parks,
 * parkings, monuments, an optional river, then roads), turns it into a JSON string plus two CSV
 * strings of road names and numbers, and parses those back into the fields the layout reads.
 * GenerateColumn and GenerateRow then walk the grid, instantiating, naming and colouring one
 * prefab per cell until isTaskOver is set. SaveMap and LoadMap move the same three strings to and
 * from files in a folder chosen by the game type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using SmartLocalization;

/// <summary>
/// Generation and layout share the row and column fields: they are the grid size while the map is
/// built and countdown counters while cells are placed. StartMapGeneration must therefore run once,
/// after Start and before the coroutines have counted anything down.
/// </summary>
public class ProceduralMap : MonoBehaviour {

    /// <summary>
    /// Kind of building on a cell. The generator writes Suburban, CBD, Park, Parking and Monument,
    /// and changeMapCellType names and colours each placed cell by this value.
    /// </summary>
    public enum MapConstruction
    {
        None,
        Barn,
        GasStation,
        Suburban,
        Urban,
        CBD,
        Parking,
        Park,
        Monument
    }

    /// <summary>
    /// Road class of a cell. None means no road, and every road cell the generator lays is written
    /// as TwoLanes.
    /// </summary>
    public enum MapRoad
    {
        None,
        Highway,
        FourLanes,
        TwoLanes,
        SingleLane,
        Dirt
    }

    /// <summary>
    /// Ground cover of a cell. generateBiomes seeds Dry, Rocky, Forest and Farm patches, and Farm
    /// only over cells that already hold Grassland.
    /// </summary>
    public enum MapBiome
    {
        None,
        Grassland,
        Rocky,
        Dry,
        Forest,
        Farm,
        Field,
    }

    /// <summary>
    /// Chooses which init method Start runs, and with it the width range, the number of trunk roads
    /// and the spawn chances.
    /// </summary>
    public enum MapSize
    {
        Small,
        Medium,
        Big
    }

    /// <summary>
    /// Read only in Start, so changing it later does not change the grid that is built.
    /// </summary>
    public MapSize mapSize;

    /// <summary>
    /// Parent of every instantiated cell. Start moves it to the same corner offset as this object,
    /// and GenerateRow activates it once every row is placed.
    /// </summary>
    public Transform cellsRoot;
    /// <summary>
    /// Moved one parcel before each cell is placed and reset to this object's position at each new
    /// row, so its position is where the next cell appears.
    /// </summary>
    public Transform marker;
    /// <summary>
    /// Set by GenerateRow when the last row is done. After that, RegenerateColumn stops coroutines
    /// without restarting the column loop.
    /// </summary>
    public bool isTaskOver = false;

    /// <summary>
    /// When true, Start schedules StartMapGeneration two seconds later; otherwise some caller has
    /// to invoke it.
    /// </summary>
    public bool generateAutomatically;

    /// <summary>
    /// Incremented once for every cell passed through changeMapCellType.
    /// </summary>
    private int incrementalButtonId;
    /// <summary>
    /// Number of columns while the grid is generated, then a countdown of the cells left in the
    /// current row during layout. changeMapCellType uses it as the first grid index.
    /// </summary>
    private int column;
    /// <summary>
    /// Number of rows while the grid is generated, then a countdown of the rows left during layout.
    /// changeMapCellType uses it as the second grid index.
    /// </summary>
    private int row;
    /// <summary>
    /// World size of one cell. It is the step between neighbouring cells in both directions and the
    /// x and z scale given to each cell prefab.
    /// </summary>
    public float parcelSize = 12f;
    /// <summary>
    /// Resources path of the prefab instantiated for every cell.
    /// </summary>
    public string markerName = string.Empty;
    
    /// <summary>
    /// JSON of the ProceduralCellsArray built by generateCSVFile. readCSVFile parses it, and
    /// SaveMap and LoadMap store and restore it.
    /// </summary>
    private string cellsJson;
    /// <summary>
    /// Road names with one entry per cell, commas between columns and newlines between rows. The
    /// entry is empty where the cell has no road.
    /// </summary>
    private string csvRoadNames;
    /// <summary>
    /// Road numbers in the same layout, with 0 where the cell has no road.
    /// </summary>
    private string csvRoadNumbers;

    /// <summary>
    /// The size init methods called from Start overwrite these. The getters return 30 only if they
    /// are called before Start has run.
    /// </summary>
    int initialColumns = 30;
    int initialRows = 30;
    /// <summary>
    /// Number of trunk roads and rivers. Even indexes run vertically from row 0 and odd indexes run
    /// horizontally from column 0.
    /// </summary>
    int initialRoadsNumber = 2;
    int initialRiverNumber = 1;
    /// <summary>
    /// Chance per attempt of seeding a biome patch. The init methods never set these;
    /// generateBiomes lowers each by 0.1 per attempt and so uses the field up.
    /// </summary>
    float spawnPercentBiomeRocky = 0.25f;
    float spawnPercentBiomeDry = 0.25f;
    float spawnPercentBiomeForest = 0.25f;
    float spawnPercentBiomeFarm = 0.25f;
    float spawnPercentBiomeField = 0.5f;
    /// <summary>
    /// Chances for the construction layers: per corner for residential, per cell for parkings,
    /// monuments and parks, once per map for the river and once at the centre for the CBD.
    /// </summary>
    float spawnPercentResidential = 0.25f;
    float spawnPercentParkings = 0.08f;
    float spawnPercentMonuments = 0.01f;
    float spawnPercentParks = 0.01f;
    float spawnPercentRiver = 0.5f;
    float spawnPercentSkyscrapper = 0.5f;
    /// <summary>
    /// Drop in spread chance per step away from a seed. At 0.1 a patch starting at 1 reaches about
    /// ten cells from its seed before the chance hits zero.
    /// </summary>
    float decreasePercentBiomeRocky = 0.1f;
    float decreasePercentBiomeDry = 0.1f;
    float decreasePercentBiomeForest = 0.1f;
    float decreasePercentBiomeFarm = 0.1f;
    float decreasePercentBiomeField = 0.1f;
    float decreasePercentResidential = 0.1f;
    float decreasePercentSkyscrapper = 0.1f;
    /// <summary>
    /// Drop in branching chance per road generation. A trunk branches at 0.75, its branches at 0.5,
    /// theirs at 0.25, and the next level at 0, which never passes.
    /// </summary>
    float decreasePercentRoads = 0.25f;
    float decreasePercentParks = 0.25f;

    /// <summary>
    /// Totals are counted per placed cell kind in changeMapCellType. The loaded counterparts are
    /// raised by the load callbacks and compared in checkLoadingState.
    /// </summary>
    int totalBuildings;
    int loadedBuildings;
    int totalRoads;
    int loadedRoads;
    int totalParks;
    int loadedParks;
    int totalParkings;
    int loadedParkings;
    int totalResidentials;
    int loadedResidentials;
    int totalSkyscrapers;
    int loadedSkyscrapers;
    int totalMonuments;
    int loadedMonuments;

    bool playerSpawned;

    /// <summary>
    /// Grid the layout reads, rebuilt from cellsJson by readCSVFile. generateCSVFile fills a
    /// separate local grid of the same name, not this field.
    /// </summary>
    private ProceduralCell[,] mapCellsGrid;
    /// <summary>
    /// Road names parsed back from csvRoadNames. Only road cells read from it, in
    /// changeMapCellType.
    /// </summary>
    private string[,] roadNamesGrid;
    /// <summary>
    /// Road name written for each road cell while roads are laid. Cells without a road stay null,
    /// which concatenates as an empty CSV entry.
    /// </summary>
    private string[,] roadNamesArray;
    /// <summary>
    /// Every formatted name CreateNewRoadName produces, including names of branches that end up
    /// laying no cells.
    /// </summary>
    ArrayList roadNamesList;
    string[,] roadNumberGrid;
    /// <summary>
    /// Position of each cell along its own road, counted from 1 in the order the cells are written.
    /// </summary>
    int[,] roadNumbersArray;
    /// <summary>
    /// Word pools for road names, filled by generateRoadNameSyllables.
    /// </summary>
    ArrayList roadNameFirstWord;
    ArrayList roadNameSecondWord;

    /// <summary>
    /// Row width the column counter is reset to after each row. It is set from column just before
    /// layout starts.
    /// </summary>
    int columnBase = 1;

    // Use this for initialization
    void Start () {
        // Size and spawn chances must be chosen first, because the positioning below reads the new
        // initialRows and initialColumns.
        switch (mapSize)
        {
            case MapSize.Small:
                initSmallMap();
                break;
            case MapSize.Medium:
                initMediumMap();
                break;
            case MapSize.Big:
                initBigMap();
                break;
        }
        
        // Centres the grid on the world origin. With 120 cells of 12 units, this object moves to
        // -720 on x and z; rows then advance along +x and cells along +z. Rows use the x offset
        // and columns use the z offset.
        transform.position = new Vector3(-initialRows * parcelSize * 0.5f, transform.position.y, -initialColumns * parcelSize * 0.5f);
        cellsRoot.position = new Vector3(-initialRows * parcelSize * 0.5f, cellsRoot.position.y, -initialColumns * parcelSize * 0.5f);

        // Created here, so CreateNewRoadName would throw on Add if StartMapGeneration ran before
        // Start.
        roadNamesList = new ArrayList();
        // Both counters start at the full size. Generation uses them as grid dimensions before the
        // layout counts them down.
        row = initialRows;
        column = initialColumns;
        if (generateAutomatically)
        {
            // Invoke finds the method by this string, so the string has to match the method's
            // name.
            Invoke("StartMapGeneration", 2f);
        }
        
    }

    /// <summary>
    /// Returns the randomly chosen width once Start has run.
    /// </summary>
    public int getInitialColumns()
    {
        return initialColumns;
    }

    public int getInitialRows()
    {
        return initialRows;
    }

    private void initSmallMap()
    {
        // Integer Random.Range excludes its upper bound, so the width is 110 to 139. Rows equal
        // columns, so the grid is square.
        int widthSize = UnityEngine.Random.Range(110, 140);
        initialColumns = widthSize;
        initialRows = widthSize;
        initialRoadsNumber = 2;
        initialRiverNumber = 1;
        // Small maps never get a CBD, because a chance of 0 never passes the Random.value < test.
        // A river chance of 1 always passes the <= test in generateCSVFile.
        spawnPercentResidential = 0.9f;
        spawnPercentParkings = 0.05f;
        spawnPercentMonuments = 0.05f;
        spawnPercentParks = 0.01f;
        spawnPercentRiver = 1f;
        spawnPercentSkyscrapper = 0f;
        decreasePercentResidential = 0.1f;
        decreasePercentSkyscrapper = 0f;
        decreasePercentRoads = 0.25f;
        // Parks shrink by 0.5 per step: a seed spreads to neighbours at 0.5, and those neighbours
        // spread at 0. A small-map park therefore reaches at most one cell from its seed.
        decreasePercentParks = 0.5f;
    }

    private void initMediumMap()
    {
        // Width 140 to 169, upper bound excluded.
        int widthSize = UnityEngine.Random.Range(140, 170);
        initialColumns = widthSize;
        initialRows = widthSize;
        initialRoadsNumber = 2;
        initialRiverNumber = 1;
        spawnPercentResidential = 0.5f;
        spawnPercentParkings = 0.08f;
        spawnPercentMonuments = 0.02f;
        spawnPercentParks = 0.02f;
        spawnPercentRiver = 1f;
        spawnPercentSkyscrapper = 0.5f;
        // Suburbs shrink by 0.19 per step (0.81, 0.62, 0.43, 0.24, 0.05), so they reach at most
        // five cells from a corner. The CBD shrinks by 0.4 (0.6, then 0.2), so it reaches at most
        // two cells from the centre.
        decreasePercentResidential = 0.19f;
        decreasePercentSkyscrapper = 0.4f;
        decreasePercentRoads = 0.25f;
        decreasePercentParks = 0.4f;
    }

    private void initBigMap()
    {
        // Width 170 to 189. Four trunks give two vertical and two horizontal roads.
        int widthSize = UnityEngine.Random.Range(170, 190);
        initialColumns = widthSize;
        initialRows = widthSize;
        initialRoadsNumber = 4;
        initialRiverNumber = 1;
        spawnPercentResidential = 0.5f;
        spawnPercentParkings = 0.08f;
        spawnPercentMonuments = 0.01f;
        spawnPercentParks = 0.01f;
        spawnPercentRiver = 1f;
        // The CBD always spawns on big maps. At 0.2 per step it spreads with chances 0.8, 0.6, 0.4
        // and 0.2 before stopping.
        spawnPercentSkyscrapper = 1f;
        decreasePercentResidential = 0.14f;
        decreasePercentSkyscrapper = 0.2f;
        decreasePercentRoads = 0.25f;
        decreasePercentParks = 0.3f;
    }

    /// <summary>
    /// The order matters. The word pools must exist before generateCSVFile lays roads and asks for
    /// names, and readCSVFile must follow to fill the grids that changeMapCellType reads.
    /// </summary>
    public void StartMapGeneration()
    {
        generateRoadNameSyllables();

        generateCSVFile();

        readCSVFile();
        
        // Records the full row width before GenerateColumn starts counting column down.
        columnBase = column;
        // Started by name so that StopCoroutine("GenerateColumn") in GenerateRow can target it.
        StartCoroutine("GenerateColumn");
    }

    /// <summary>
    /// Fills the two pools CreateNewRoadName draws from. Calling it again replaces both pools with
    /// new lists.
    /// </summary>
    private void generateRoadNameSyllables() {
        roadNameFirstWord = new ArrayList();
        roadNameSecondWord = new ArrayList();
        roadNameFirstWord.Add("Amber");
        roadNameFirstWord.Add("Auburn");
        roadNameFirstWord.Add("Bent");
        roadNameFirstWord.Add("Big");
        roadNameFirstWord.Add("Birch");
        roadNameFirstWord.Add("Blue");
        roadNameFirstWord.Add("Bright");
        roadNameFirstWord.Add("Broad");
        roadNameFirstWord.Add("Burning");
        roadNameFirstWord.Add("Calm");
        roadNameFirstWord.Add("Cinder");
        roadNameFirstWord.Add("Clear");
        roadNameFirstWord.Add("Cold");
        roadNameFirstWord.Add("Colonial");
        roadNameFirstWord.Add("Cool");
        roadNameFirstWord.Add("Cotton");
        roadNameFirstWord.Add("Cozy");
        roadNameFirstWord.Add("Crimson");
        roadNameFirstWord.Add("Crystal");
        roadNameFirstWord.Add("Dewy");
        roadNameFirstWord.Add("Dusty");
        roadNameFirstWord.Add("Easy");
        roadNameFirstWord.Add("Emerald");
        roadNameFirstWord.Add("Fallen");
        roadNameFirstWord.Add("Foggy");
        roadNameFirstWord.Add("Gentle");
        roadNameFirstWord.Add("Golden");
        roadNameFirstWord.Add("Grand");
        roadNameFirstWord.Add("Green");
        roadNameFirstWord.Add("Happy");
        roadNameFirstWord.Add("Harvest");
        roadNameFirstWord.Add("Hazy");
        roadNameFirstWord.Add("Heather");
        roadNameFirstWord.Add("Hidden");
        roadNameFirstWord.Add("High");
        roadNameFirstWord.Add("Honey");
        roadNameFirstWord.Add("Hush");
        roadNameFirstWord.Add("Indian");
        roadNameFirstWord.Add("Iron");
        roadNameFirstWord.Add("Ivory");
        roadNameFirstWord.Add("Jagged");
        roadNameFirstWord.Add("Lazy");
        roadNameFirstWord.Add("Little");
        roadNameFirstWord.Add("Lone");
        roadNameFirstWord.Add("Lonely");
        roadNameFirstWord.Add("Long");
        roadNameFirstWord.Add("Lost");
        roadNameFirstWord.Add("Merry");
        roadNameFirstWord.Add("Middle");
        roadNameFirstWord.Add("Misty");
        roadNameFirstWord.Add("Noble");
        roadNameFirstWord.Add("Old");
        roadNameFirstWord.Add("Orange");
        roadNameFirstWord.Add("Pearl");
        roadNameFirstWord.Add("Pied");
        roadNameFirstWord.Add("Pleasant");
        roadNameFirstWord.Add("Pretty");
        roadNameFirstWord.Add("Quaint");
        roadNameFirstWord.Add("Quaking");
        roadNameFirstWord.Add("Quiet");
        roadNameFirstWord.Add("Red");
        roadNameFirstWord.Add("Rocky");
        roadNameFirstWord.Add("Rose");
        roadNameFirstWord.Add("Rough");
        roadNameFirstWord.Add("Round");
        roadNameFirstWord.Add("Rustic");
        roadNameFirstWord.Add("Sandy");
        roadNameFirstWord.Add("Shady");
        roadNameFirstWord.Add("Silent");
        roadNameFirstWord.Add("Silver");
        roadNameFirstWord.Add("Sleepy");
        roadNameFirstWord.Add("Small");
        roadNameFirstWord.Add("Square");
        roadNameFirstWord.Add("Still");
        roadNameFirstWord.Add("Stony");
        roadNameFirstWord.Add("Strong");
        roadNameFirstWord.Add("Sunny");
        roadNameFirstWord.Add("Sweet");
        roadNameFirstWord.Add("Tawny");
        roadNameFirstWord.Add("Tender");
        roadNameFirstWord.Add("Thunder");
        roadNameFirstWord.Add("Turning");
        roadNameFirstWord.Add("Twin");
        roadNameFirstWord.Add("Umber");
        roadNameFirstWord.Add("Velvet");
        roadNameFirstWord.Add("White");
        roadNameFirstWord.Add("Windy");
        
        // Second words. Every road name contains exactly one of these.
        roadNameSecondWord.Add("Acorn");
        roadNameSecondWord.Add("Anchor");
        roadNameSecondWord.Add("Apple");
        roadNameSecondWord.Add("Autumn");
        roadNameSecondWord.Add("Axe");
        roadNameSecondWord.Add("Barn");
        roadNameSecondWord.Add("Beacon");
        roadNameSecondWord.Add("Bank");
        roadNameSecondWord.Add("Alcove");
        roadNameSecondWord.Add("Arbor");
        roadNameSecondWord.Add("Acres");
        roadNameSecondWord.Add("Bayou");
        roadNameSecondWord.Add("Bear");
        roadNameSecondWord.Add("Beach");
        roadNameSecondWord.Add("Berry");
        roadNameSecondWord.Add("Canyon");
        roadNameSecondWord.Add("Bird");
        roadNameSecondWord.Add("Blossom");
        roadNameSecondWord.Add("Circle");
        roadNameSecondWord.Add("Corner");
        roadNameSecondWord.Add("Bluff");
        roadNameSecondWord.Add("Branch");
        roadNameSecondWord.Add("Bridge");
        roadNameSecondWord.Add("Crest");
        roadNameSecondWord.Add("Cove");
        roadNameSecondWord.Add("Brook");
        roadNameSecondWord.Add("Butterfly");
        roadNameSecondWord.Add("Butternut");
        roadNameSecondWord.Add("Dale");
        roadNameSecondWord.Add("Castle");
        roadNameSecondWord.Add("Chestnut");
        roadNameSecondWord.Add("Drive");
        roadNameSecondWord.Add("Cider");
        roadNameSecondWord.Add("Edge");
        roadNameSecondWord.Add("Cloud");
        roadNameSecondWord.Add("Cottage");
        roadNameSecondWord.Add("Falls");
        roadNameSecondWord.Add("Farms");
        roadNameSecondWord.Add("Creek");
        roadNameSecondWord.Add("Crow");
        roadNameSecondWord.Add("Field");
        roadNameSecondWord.Add("Deer");
        roadNameSecondWord.Add("Diamond");
        roadNameSecondWord.Add("Dove");
        roadNameSecondWord.Add("Elk");
        roadNameSecondWord.Add("Elm");
        roadNameSecondWord.Add("Embers");
        roadNameSecondWord.Add("Fawn");
        roadNameSecondWord.Add("Feather");
        roadNameSecondWord.Add("Flower");
        roadNameSecondWord.Add("Forest");
        roadNameSecondWord.Add("Fox");
        roadNameSecondWord.Add("Flats");
        roadNameSecondWord.Add("Gate");
        roadNameSecondWord.Add("Goat");
        roadNameSecondWord.Add("Goose");
        roadNameSecondWord.Add("Grove");
        roadNameSecondWord.Add("Gardens");
        roadNameSecondWord.Add("Gate");
        roadNameSecondWord.Add("Glade");
        roadNameSecondWord.Add("Glen");
        roadNameSecondWord.Add("Harbor");
        roadNameSecondWord.Add("Hickory");
        roadNameSecondWord.Add("Hills");
        roadNameSecondWord.Add("Holly");
        roadNameSecondWord.Add("Horse");
        roadNameSecondWord.Add("Haven");
        roadNameSecondWord.Add("Heights");
        roadNameSecondWord.Add("Highlands");
        roadNameSecondWord.Add("Hollow");
        roadNameSecondWord.Add("Island");
        roadNameSecondWord.Add("Isle");
        roadNameSecondWord.Add("Journey");
        roadNameSecondWord.Add("Lake");
        roadNameSecondWord.Add("Lamb");
        roadNameSecondWord.Add("Leaf");
        roadNameSecondWord.Add("Log");
        roadNameSecondWord.Add("Lagoon");
        roadNameSecondWord.Add("Landing");
        roadNameSecondWord.Add("Lane");
        roadNameSecondWord.Add("Ledge");
        roadNameSecondWord.Add("Mill");
        roadNameSecondWord.Add("Mountain");
        roadNameSecondWord.Add("Manor");
        roadNameSecondWord.Add("Meadow");
        roadNameSecondWord.Add("Mews");
        roadNameSecondWord.Add("Nectar");
        roadNameSecondWord.Add("Nest");
        roadNameSecondWord.Add("Nut");
        roadNameSecondWord.Add("Niche");
        roadNameSecondWord.Add("Nook");
        roadNameSecondWord.Add("Oak");
        roadNameSecondWord.Add("Orchard");
        roadNameSecondWord.Add("Panda");
        roadNameSecondWord.Add("Peach");
        roadNameSecondWord.Add("Pebble");
        roadNameSecondWord.Add("Pine");
        roadNameSecondWord.Add("Pioneer");
        roadNameSecondWord.Add("Pond");
        roadNameSecondWord.Add("Pony");
        roadNameSecondWord.Add("Prairie");
        roadNameSecondWord.Add("Pumpkin");
        roadNameSecondWord.Add("Park");
        roadNameSecondWord.Add("Pace");
        roadNameSecondWord.Add("Pass");
        roadNameSecondWord.Add("Path");
        roadNameSecondWord.Add("Pike");
        roadNameSecondWord.Add("Place");
        roadNameSecondWord.Add("Point");
        roadNameSecondWord.Add("Promenade");
        roadNameSecondWord.Add("Quail");
        roadNameSecondWord.Add("Quay");
        roadNameSecondWord.Add("Rabbit");
        roadNameSecondWord.Add("Rise");
        roadNameSecondWord.Add("River");
        roadNameSecondWord.Add("Robin");
        roadNameSecondWord.Add("Rock");
        roadNameSecondWord.Add("Race");
        roadNameSecondWord.Add("Ramble");
        roadNameSecondWord.Add("Ridge");
        roadNameSecondWord.Add("Road");
        roadNameSecondWord.Add("Round");
        roadNameSecondWord.Add("Rove");
        roadNameSecondWord.Add("Run");
        roadNameSecondWord.Add("Shadow");
        roadNameSecondWord.Add("Sky");
        roadNameSecondWord.Add("Snake");
        roadNameSecondWord.Add("Spring");
        roadNameSecondWord.Add("Squirrel");
        roadNameSecondWord.Add("Stone");
        roadNameSecondWord.Add("Swan");
        roadNameSecondWord.Add("Saunter");
        roadNameSecondWord.Add("Shoal");
        roadNameSecondWord.Add("Stead");
        roadNameSecondWord.Add("Stroll");
        roadNameSecondWord.Add("Summit");
        roadNameSecondWord.Add("Swale");
        roadNameSecondWord.Add("Timber");
        roadNameSecondWord.Add("Treasure");
        roadNameSecondWord.Add("Turtle");
        roadNameSecondWord.Add("Terrace");
        roadNameSecondWord.Add("Trace");
        roadNameSecondWord.Add("Trail");
        roadNameSecondWord.Add("Trek");
        roadNameSecondWord.Add("Turn");
        roadNameSecondWord.Add("Twist");
        roadNameSecondWord.Add("View");
        roadNameSecondWord.Add("Vale");
        roadNameSecondWord.Add("Valley");
        roadNameSecondWord.Add("Villa");
        roadNameSecondWord.Add("Vista");
        roadNameSecondWord.Add("Wagon");
        roadNameSecondWord.Add("Willow");
        roadNameSecondWord.Add("Zephyr");
        roadNameSecondWord.Add("Wander");
        roadNameSecondWord.Add("Way");
        roadNameSecondWord.Add("Woods");
    }

    /// <summary>
    /// Builds a name from an optional first word, added half the time, and a required second word,
    /// for example "Misty Brook" or just "Brook". It then inserts the name into the localized
    /// template, records the result and returns it.
    /// </summary>
    private string CreateNewRoadName() {
        string tempRoadName = string.Empty;
        
        if (UnityEngine.Random.value < 0.5f)
        {
            // Integer Random.Range excludes Count, so the index is always a valid list position.
            tempRoadName += roadNameFirstWord[UnityEngine.Random.Range(0,roadNameFirstWord.Count)] + " ";
        }
        tempRoadName += roadNameSecondWord[UnityEngine.Random.Range(0, roadNameSecondWord.Count)];
        // The UI.Road.Name text from LanguageManager is used as the format string with the raw
        // name as argument {0}. The formatted text is what road cells store and what roadNamesList
        // keeps.
        string uiTempRoadName = string.Format(LanguageManager.Instance.GetTextValue("UI.Road.Name"), tempRoadName);
        roadNamesList.Add(uiTempRoadName);
        return uiTempRoadName;
    }

    /// <summary>
    /// Drives the layout loop. Each GenerateColumn or GenerateRow step ends here: the running
    /// coroutines are stopped and a fresh GenerateColumn is started, unless the task is over.
    /// </summary>
    private void RegenerateColumn()
    {
        StopAllCoroutines();
        if (isTaskOver == false)
            StartCoroutine("GenerateColumn");
    }
    
    /// <summary>
    /// Builds the whole map in memory and serializes it. row and column must still hold the full
    /// size when this runs.
    /// </summary>
    private void generateCSVFile() {
        cellsJson = string.Empty;
        csvRoadNames = string.Empty;
        csvRoadNumbers = string.Empty;
        //Creates the mapCellsGrid
        ProceduralCell[,] mapCellsGrid = new ProceduralCell[row, column];
        // The road methods write names and numbers through these fields, not through the grid
        // parameter, so they must be allocated before generateRoads.
        roadNamesArray = new string[row, column];
        roadNumbersArray = new int[row, column];

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                mapCellsGrid[i, j] = new ProceduralCell();
            }
        }
        // Layer order matters because later layers overwrite construction. Scattered parkings and
        // monuments replace park, suburb and CBD cells. Suburbs replace CBD cells where they meet.
        // Rivers come before roads so that road cells over water get isBridge.
        generateBiomes(mapCellsGrid);
        generateSkyscraperArea(mapCellsGrid);
        generateResidentialArea(mapCellsGrid);
        generateParkAreas(mapCellsGrid);
        generateParkingAreas(mapCellsGrid);
        generateMonumentAreas(mapCellsGrid);
        if (UnityEngine.Random.value <= spawnPercentRiver)
        {
            generateRivers(mapCellsGrid);
        }
        
        generateRoads(mapCellsGrid);
        // Wraps the finished grid with its size; this wrapper is the object JsonUtility
        // serializes.
        ProceduralCellsArray cellsArray = new ProceduralCellsArray(mapCellsGrid, initialRows, initialColumns);
        
        // Flattens names and numbers row by row. A 2x3 grid with one road cell at [0,1] named X
        // gives name rows ",X," and ",," and number rows "0,1,0" and "0,0,0".
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                csvRoadNames += roadNamesArray[i, j];
                csvRoadNumbers += roadNumbersArray[i, j];
                // Separators go only between entries and between rows, so neither string ends with
                // a comma or a newline.
                if (j < column - 1)
                {
                    csvRoadNames += ",";
                    csvRoadNumbers += ",";
                }
            }
            if (i < row - 1)
            {
                csvRoadNames += "\n";
                csvRoadNumbers += "\n";
            }
        }
        cellsJson = JsonUtility.ToJson(cellsArray);
    }
    
    /// <summary>
    /// Rebuilds the working grids from the three strings. LoadMap fills the same strings, so this
    /// can also rebuild the grids from saved files.
    /// </summary>
    private void readCSVFile()
    {
        ProceduralCellsArray cellsArray = JsonUtility.FromJson<ProceduralCellsArray>(cellsJson);
        mapCellsGrid = cellsArray.getCellsArray(initialRows, initialColumns);
        roadNamesGrid = CSVReader.SplitCsvGrid(csvRoadNames);
        roadNumberGrid = CSVReader.SplitCsvGrid(csvRoadNumbers);
    }
    
    /// <summary>
    /// Each biome gets up to three seeding attempts with chances 0.25, 0.15 and about 0.05. Each
    /// seed lands at a random cell and spreads from a full chance of 1. Biomes seeded later
    /// overwrite earlier ones where they overlap.
    /// </summary>
    private void generateBiomes(ProceduralCell[,] array)
    {
        while (spawnPercentBiomeDry > 0)
        {
            if (UnityEngine.Random.value < spawnPercentBiomeDry)
            {
                generateSingleBiome(array,UnityEngine.Random.Range(0,row), UnityEngine.Random.Range(0, column), 1f, decreasePercentBiomeDry, MapBiome.Dry,true, MapBiome.None );
            }
            // Decrements the field itself, so a second call finds every chance at or below zero
            // and seeds nothing.
            spawnPercentBiomeDry -= 0.1f;
        }
        while (spawnPercentBiomeRocky > 0)
        {
            if (UnityEngine.Random.value < spawnPercentBiomeRocky)
            {
                generateSingleBiome(array,UnityEngine.Random.Range(0, row), UnityEngine.Random.Range(0, column), 1f, decreasePercentBiomeRocky, MapBiome.Rocky, true, MapBiome.None);
            }
            spawnPercentBiomeRocky -= 0.1f;
        }
        while (spawnPercentBiomeForest > 0)
        {
            if (UnityEngine.Random.value < spawnPercentBiomeForest)
            {
                generateSingleBiome(array, UnityEngine.Random.Range(0, row), UnityEngine.Random.Range(0, column), 1f, decreasePercentBiomeForest, MapBiome.Forest, true, MapBiome.None);
            }
            spawnPercentBiomeForest -= 0.1f;
        }
        while (spawnPercentBiomeFarm > 0)
        {
            if (UnityEngine.Random.value < spawnPercentBiomeFarm)
            {
                // Passing Grassland as the required biome means a Farm seed only takes hold and
                // grows on cells that are already Grassland.
                generateSingleBiome(array, UnityEngine.Random.Range(0, row), UnityEngine.Random.Range(0, column), 1f, decreasePercentBiomeFarm, MapBiome.Farm, true, MapBiome.Grassland);
            }
            spawnPercentBiomeFarm -= 0.1f;
        }
    }

    /// <summary>
    /// Each cell independently becomes a Parking with spawnPercentParkings. On a 120x120 small map
    /// at 0.05, that is about 720 cells.
    /// </summary>
    private void generateParkingAreas(ProceduralCell[,] array)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                if (UnityEngine.Random.value < spawnPercentParkings)
                {
                    array[i, j].construction = MapConstruction.Parking;
                }
            }
        }
    }

    /// <summary>
    /// Each cell independently becomes a Monument and overwrites any earlier construction. Small
    /// maps use 0.05, medium maps 0.02 and big maps 0.01.
    /// </summary>
    private void generateMonumentAreas(ProceduralCell[,] array)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                if (UnityEngine.Random.value < spawnPercentMonuments)
                {
                    array[i, j].construction = MapConstruction.Monument;
                }
            }
        }
    }

    /// <summary>
    /// Every cell may seed a park area. Areas spread without diagonals, so they grow in a plus
    /// shape, and later seeds or layers can overwrite them.
    /// </summary>
    private void generateParkAreas(ProceduralCell[,] array)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                if (UnityEngine.Random.value < spawnPercentParks)
                {
                    generateSingleAreas(array, i, j, 1f, decreasePercentParks, MapConstruction.Park,false);
                }
            }
        }
    }

    /// <summary>
    /// At most one CBD blob, seeded at the grid centre (60,60 on a 120 grid) and spreading with
    /// diagonals.
    /// </summary>
    private void generateSkyscraperArea(ProceduralCell[,] array)
    {
        if (UnityEngine.Random.value < spawnPercentSkyscrapper)
        {
            generateSingleAreas(array, row/2,column/2, 1f, decreasePercentSkyscrapper, MapConstruction.CBD, true);
        }
    }

    /// <summary>
    /// Tries a suburban blob at each of the four corners with an independent roll. Each blob
    /// spreads with diagonals and loses decreasePercentResidential per step.
    /// </summary>
    private void generateResidentialArea(ProceduralCell[,] array)
    {
        int originX = 0;
        int originY = 0;
        if (UnityEngine.Random.value < spawnPercentResidential)
        {
            generateSingleAreas(array, originX, originY, 1f, decreasePercentResidential, MapConstruction.Suburban,true);
        }
        originX = row-1;
        originY = 0;
        if (UnityEngine.Random.value < spawnPercentResidential)
        {
            generateSingleAreas(array, originX, originY, 1f, decreasePercentResidential, MapConstruction.Suburban, true);
        }
        originX = 0;
        originY = column-1;
        if (UnityEngine.Random.value < spawnPercentResidential)
        {
            generateSingleAreas(array, originX, originY, 1f, decreasePercentResidential, MapConstruction.Suburban, true);
        }
        originX = row - 1;
        originY = column - 1;
        if (UnityEngine.Random.value < spawnPercentResidential)
        {
            generateSingleAreas(array, originX, originY, 1f, decreasePercentResidential, MapConstruction.Suburban, true);
        }
    }

    /// <summary>
    /// Random recursive fill. It paints the cell, lowers the chance by decreasePercentAmount, then
    /// rolls to spread to each neighbour group with the lowered chance. Starting at 1 with a
    /// decrease of 0.1, neighbours are tried at 0.9, theirs at 0.8, and so on. There is no visited
    /// check, so a cell can be painted many times; only the shrinking chance bounds the recursion.
    /// </summary>
    private void generateSingleBiome(ProceduralCell[,] array, int originX, int originY, float newPercent, float decreasePercentAmount, MapBiome biome, bool allowDiagonals, MapBiome beInsideBiome)
    {
        // With a required biome set, any cell outside it ends that branch of the fill at once.
        // Neither the seed nor the spread ever leaves the required biome.
        if (beInsideBiome != MapBiome.None)
        {
            if (array[originX, originY].biome != beInsideBiome)
            {
                return;
            }
        }

        // The chance is lowered before any neighbour is tried, so a seed with newPercent 1 already
        // spreads at 1 minus the decrease.
        array[originX, originY].biome = biome;
        newPercent -= decreasePercentAmount;
        // Interior rows may spread up and down. Row 0 only spreads down and the last row only
        // spreads up, which keeps every index inside the grid.
        if (originX > 0 && originX < row - 1)
        {
            // One roll covers both left diagonals and another covers both right diagonals; each is
            // skipped at the matching column edge or when diagonals are off.
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX - 1, originY - 1, newPercent, decreasePercentAmount,biome,allowDiagonals, beInsideBiome);
                generateSingleBiome(array, originX + 1, originY - 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX - 1, originY + 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
                generateSingleBiome(array, originX + 1, originY + 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            // A single roll spreads to both the cell above and the cell below.
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleBiome(array, originX - 1, originY , newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
                generateSingleBiome(array, originX + 1, originY, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
        }
        else if (originX < row - 1)
        {
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX + 1, originY - 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX + 1, originY + 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleBiome(array, originX + 1, originY, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
        }
        else if (originX > 0)
        {
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX - 1, originY - 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleBiome(array, originX - 1, originY + 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleBiome(array, originX - 1, originY, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
            }
        }
        // Left and right neighbours get separate rolls in every row, guarded only by the column
        // bounds.
        if (originY > 0 && UnityEngine.Random.value < newPercent)
        {
            generateSingleBiome(array, originX, originY - 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
        }
        if (originY < column - 1 && UnityEngine.Random.value < newPercent)
        {
            generateSingleBiome(array, originX, originY + 1, newPercent, decreasePercentAmount, biome, allowDiagonals, beInsideBiome);
        }
    }

    /// <summary>
    /// The same random fill as generateSingleBiome, but it writes construction instead of biome and
    /// has no required area, so it overwrites whatever construction a cell had.
    /// </summary>
    private void generateSingleAreas(ProceduralCell[,] array, int originX, int originY, float newPercent, float decreasePercentAmount, MapConstruction areaType, bool allowDiagonals)
    {
        array[originX, originY].construction = areaType;
        newPercent -= decreasePercentAmount;
        // The same edge rule as the biome fill: interior rows spread both ways, row 0 only down
        // and the last row only up.
        if (originX > 0 && originX < row - 1)
        {
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX - 1, originY - 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
                generateSingleAreas(array, originX + 1, originY - 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX - 1, originY + 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
                generateSingleAreas(array, originX + 1, originY + 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleAreas(array, originX - 1, originY, newPercent, decreasePercentAmount, areaType, allowDiagonals);
                generateSingleAreas(array, originX + 1, originY, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
        }
        else if (originX < row - 1)
        {
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX + 1, originY - 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX + 1, originY + 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleAreas(array, originX + 1, originY, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
        }
        else if (originX > 0)
        {
            if (originY > 0 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX - 1, originY - 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (originY < column - 1 && UnityEngine.Random.value < newPercent && allowDiagonals)
            {
                generateSingleAreas(array, originX - 1, originY + 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
            if (UnityEngine.Random.value < newPercent)
            {
                generateSingleAreas(array, originX - 1, originY, newPercent, decreasePercentAmount, areaType, allowDiagonals);
            }
        }
        if (originY > 0 && UnityEngine.Random.value < newPercent)
        {
            generateSingleAreas(array, originX, originY - 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
        }
        if (originY < column - 1 && UnityEngine.Random.value < newPercent)
        {
            generateSingleAreas(array, originX, originY + 1, newPercent, decreasePercentAmount, areaType, allowDiagonals);
        }
    }
    
    /// <summary>
    /// Even river indexes start on row 0 at a column from the middle half and run along rows; odd
    /// indexes start on column 0 and run along columns. For 120 columns the start is Range(30, 90),
    /// so 30 to 89.
    /// </summary>
    private void generateRivers(ProceduralCell[,] array)
    {
        for (int i = 0; i < initialRiverNumber; i++)
        {
            int originRiverX = 0;
            int originRiverY = 0;
            if (i % 2 == 0)
            {
                originRiverX = 0;
                originRiverY = UnityEngine.Random.Range(column / 4, column / 4 * 3);
                generateSingleRiver(array, originRiverX, originRiverY, 0, true);
            }
            else
            {
                originRiverX = UnityEngine.Random.Range(row / 4, row / 4 * 3);
                originRiverY = 0;
                generateSingleRiver(array, originRiverX, originRiverY, 1, true);
            }
        }
    }

    /// <summary>
    /// Lays a straight line of water from the origin toward the far edge of the grid. It stops
    /// early where the line would run beside existing water.
    /// </summary>
    private void generateSingleRiver(ProceduralCell[,] array, int originRiverX, int originRiverY, int direction, bool isFirstRiver)
    {
        //Vertical
        int previouslyFilled;
        if (direction == 0)
        {
            previouslyFilled = originRiverX;
            int newDirection = 1;
            if (isFirstRiver)
            {
                for (int i = originRiverX; i < row; i++)
                {
                    //At least one of the three adjacent cells must be empty.
                    try
                    {
                        // Stops when a cell to one side and the cell before or after it on that
                        // side are both water, meaning the river would run alongside water. A
                        // single perpendicular water line still passes, because only one cell on
                        // each side is water there.
                        if (array[i, originRiverY-1].isWater && array[i - 1, originRiverY-1].isWater)
                        {
                            break;
                        }
                        if (array[i, originRiverY-1].isWater && array[i + 1, originRiverY-1].isWater)
                        {
                            break;
                        }
                        if (array[i, originRiverY+1].isWater && array[i - 1, originRiverY+1].isWater)
                        {
                            break;
                        }
                        if (array[i, originRiverY+1].isWater && array[i + 1, originRiverY+1].isWater)
                        {
                            break;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                    // Reached when no check broke the loop, or when an off-grid index threw and
                    // the catch skipped the remaining checks. Cells at the grid edge are therefore
                    // filled without a complete check.
                    array[i, originRiverY].isWater = true;
                    if (Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRiver(array, i, originRiverY, newDirection, false);
                    }
                }
            }
        }
        else
        {
            //Horizontal
            previouslyFilled = originRiverY;
            int newDirection = 0;

            if (isFirstRiver)
            {
                for (int i = originRiverY; i < column; i++)
                {
                    //At least one of the three adjacent cells must be empty.
                    try
                    {
                        // The horizontal form of the same rule, looking at the rows above and
                        // below the river.
                        if (array[originRiverX - 1, i].isWater && array[originRiverX - 1, i - 1].isWater)
                        {
                            break;
                        }
                        if (array[originRiverX - 1, i].isWater && array[originRiverX - 1, i + 1].isWater)
                        {
                            break;
                        }
                        if (array[originRiverX + 1, i].isWater && array[originRiverX + 1, i - 1].isWater)
                        {
                            break;
                        }
                        if (array[originRiverX + 1, i].isWater && array[originRiverX + 1, i + 1].isWater)
                        {
                            break;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                    // Marks the cell as water; roads laid later turn such cells into bridges.
                    array[originRiverX, i].isWater = true;
                    if (Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRiver(array, originRiverX, i, newDirection, false);
                    }
                }
            }
        }
    }



    /// <summary>
    /// Trunks alternate the same way as rivers. Even indexes run vertically from row 0 and odd ones
    /// horizontally from column 0, each starting in the middle half of the other axis with a
    /// branching chance of 1 before the first decrease.
    /// </summary>
    private void generateRoads(ProceduralCell[,] array)
    {
        for (int i = 0; i < initialRoadsNumber; i++)
        {
            int originRoadX = 0;
            int originRoadY = 0;
            if (i % 2 == 0)
            {
                originRoadX = 0;
                originRoadY = UnityEngine.Random.Range(column / 4, column / 4 * 3);
                generateSingleRoad(array, originRoadX, originRoadY, 0, true,1f);
            }
            else
            {
                originRoadX = UnityEngine.Random.Range(row / 4, row / 4 * 3);
                originRoadY = 0;
                generateSingleRoad(array, originRoadX, originRoadY, 1, true, 1f);
            }
        }
    }

    /// <summary>
    /// Lays one named road and recursively branches perpendicular roads off it. A trunk runs from
    /// its origin to the far edge. A branch extends from its junction backward and forward, with a
    /// separate 50% roll for each side.
    /// </summary>
    private void generateSingleRoad(ProceduralCell[,] array, int originRoadX, int originRoadY, int direction, bool isFirstRoad, float newRoadsPercent)
    {
        // Each call creates a new name and restarts numbering at 1, so every branch is a
        // separately named road.
        string originRoadName = CreateNewRoadName();
        int originRoadNumber = 1;
        // Chance used for branching off this road. With a decrease of 0.25, a trunk branches at
        // 0.75, its branches at 0.5, theirs at 0.25, and the next level at 0.
        newRoadsPercent -= decreasePercentRoads;
        if (direction == 0)
        {
            //Vertical
            int previouslyFilled = originRoadX;
            int newDirection = 1;
            if (isFirstRoad)
            {
                for (int i = originRoadX; i < row; i++)
                {
                    //At least one of the three adjacent cells must be empty.
                    try
                    {
                        // Ends the road where it would run alongside another road, that is, where
                        // the cell beside it and the next or previous cell on that side both hold
                        // road. Crossing a perpendicular road passes, since beside the crossing
                        // only one cell on each side is road.
                        if (array[i, originRoadY - 1].road != MapRoad.None && array[i - 1, originRoadY - 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[i, originRoadY - 1].road != MapRoad.None && array[i + 1, originRoadY - 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[i, originRoadY + 1].road != MapRoad.None && array[i - 1, originRoadY + 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[i, originRoadY + 1].road != MapRoad.None && array[i + 1, originRoadY + 1].road != MapRoad.None)
                        {
                            break;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                    // A cell that already holds road keeps its name and number and does not
                    // advance this road's count. A free cell over water becomes a bridge.
                    if (array[i, originRoadY].road == MapRoad.None)
                    {
                        if (array[i, originRoadY].isWater)
                        {
                            array[i, originRoadY].isBridge = true;
                        }
                        array[i, originRoadY].road = MapRoad.TwoLanes;
                        roadNamesArray[i, originRoadY] = originRoadName;
                        roadNumbersArray[i, originRoadY] = originRoadNumber;
                        originRoadNumber++;
                    }
                    // A branch needs a successful roll and a gap of more than one cell since the
                    // last branch. From origin 0, cell 2 is the first candidate, and after a
                    // branch at cell k the next candidate is k+2. Branches run in the other
                    // direction.
                    if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                    }
                }
            }
            else
            {
                // Backward side, taken on a 50% roll. The start is Range(0, max(0, origin -
                // row/5)): with 120 rows and a junction at 60 it starts at 0 to 35 and runs up to
                // 59. Near the start edge Range(0, 0) gives 0.
                if (UnityEngine.Random.value > 0.5f)
                {
                    int initRoad = UnityEngine.Random.Range(0, Mathf.Max(0, originRoadX - row/5));
                    // The junction cell itself is excluded here; the forward side starts on it and
                    // finds it already holding road.
                    for (int i = initRoad; i < originRoadX; i++)
                    {
                        //At least one of the three adjacent cells must be empty.
                        try
                        {
                            if (array[i, originRoadY - 1].road != MapRoad.None && array[i - 1, originRoadY - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY - 1].road != MapRoad.None && array[i + 1, originRoadY - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY + 1].road != MapRoad.None && array[i - 1, originRoadY + 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY + 1].road != MapRoad.None && array[i + 1, originRoadY + 1].road != MapRoad.None)
                            {
                                break;
                            }
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                        if (array[i, originRoadY].road == MapRoad.None)
                        {
                            if (array[i, originRoadY].isWater)
                            {
                                array[i, originRoadY].isBridge = true;
                            }
                            array[i, originRoadY].road = MapRoad.TwoLanes;
                            roadNamesArray[i, originRoadY] = originRoadName;
                            roadNumbersArray[i, originRoadY] = originRoadNumber;
                            originRoadNumber++;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                        }
                    }
                }
                // Forward side, on another independent 50% roll. The end is Range(min(origin +
                // row/5, row), row), so a junction at 60 stops before 84 to 119; past row - row/5
                // the end is row itself. If both rolls fail, the branch lays nothing but still
                // uses up a name.
                if (UnityEngine.Random.value > 0.5f)
                {
                    int endOfRoad = UnityEngine.Random.Range(Mathf.Min(originRoadX + row / 5, row), row);
                    for (int i = originRoadX; i < endOfRoad; i++)
                    {
                        //At least one of the three adjacent cells must be empty.
                        try
                        {
                            if (array[i, originRoadY - 1].road != MapRoad.None && array[i - 1, originRoadY - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY - 1].road != MapRoad.None && array[i + 1, originRoadY - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY + 1].road != MapRoad.None && array[i - 1, originRoadY + 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[i, originRoadY + 1].road != MapRoad.None && array[i + 1, originRoadY + 1].road != MapRoad.None)
                            {
                                break;
                            }
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                        if (array[i, originRoadY].road == MapRoad.None)
                        {
                            if (array[i, originRoadY].isWater)
                            {
                                array[i, originRoadY].isBridge = true;
                            }
                            array[i, originRoadY].road = MapRoad.TwoLanes;
                            roadNamesArray[i, originRoadY] = originRoadName;
                            roadNumbersArray[i, originRoadY] = originRoadNumber;
                            originRoadNumber++;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                        }
                    }
                }
            }
            
        }
        else
        {
            //Horizontal
            int previouslyFilled = originRoadY;
            int newDirection = 0;
            
            if (isFirstRoad)
            {
                for (int i = originRoadY; i < column; i++)
                {
                    //At least one of the three adjacent cells must be empty.
                    try
                    {
                        if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i - 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i + 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i - 1].road != MapRoad.None)
                        {
                            break;
                        }
                        if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i + 1].road != MapRoad.None)
                        {
                            break;
                        }
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                    if (array[originRoadX, i].road == MapRoad.None)
                    {
                        if (array[originRoadX, i].isWater)
                        {
                            array[originRoadX, i].isBridge = true;
                        }
                        array[originRoadX, i].road = MapRoad.TwoLanes;
                        roadNamesArray[originRoadX, i] = originRoadName;
                        roadNumbersArray[originRoadX, i] = originRoadNumber;
                        originRoadNumber++;
                    }
                    if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                    }
                }
            }
            else
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    // Backward start for a horizontal branch, chosen from Range(0, max(0, origin -
                    // column/5)) just as in the vertical case.
                    int initRoad = UnityEngine.Random.Range(0, Mathf.Max(0, originRoadY - column/5));
                    for (int i = initRoad; i < originRoadY; i++)
                    {
                        //At least one of the three adjacent cells must be empty.
                        try
                        {
                            if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i + 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i + 1].road != MapRoad.None)
                            {
                                break;
                            }
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                        if (array[originRoadX, i].road == MapRoad.None)
                        {
                            if (array[originRoadX, i].isWater)
                            {
                                array[originRoadX, i].isBridge = true;
                            }
                            array[originRoadX, i].road = MapRoad.TwoLanes;
                            roadNamesArray[originRoadX, i] = originRoadName;
                            roadNumbersArray[originRoadX, i] = originRoadNumber;
                            originRoadNumber++;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                        }
                    }
                }
                if (UnityEngine.Random.value > 0.5f)
                {
                    // Forward end for a horizontal branch, from Range(min(origin + column/5,
                    // column), column).
                    int endOfRoad = UnityEngine.Random.Range(Mathf.Min(originRoadY + column/5, column), column);
                    for (int i = originRoadY; i < endOfRoad; i++)
                    {
                        //At least one of the three adjacent cells must be empty.
                        try
                        {
                            if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX - 1, i].road != MapRoad.None && array[originRoadX - 1, i + 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i - 1].road != MapRoad.None)
                            {
                                break;
                            }
                            if (array[originRoadX + 1, i].road != MapRoad.None && array[originRoadX + 1, i + 1].road != MapRoad.None)
                            {
                                break;
                            }
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                        if (array[originRoadX, i].road == MapRoad.None)
                        {
                            if (array[originRoadX, i].isWater)
                            {
                                array[originRoadX, i].isBridge = true;
                            }
                            array[originRoadX, i].road = MapRoad.TwoLanes;
                            roadNamesArray[originRoadX, i] = originRoadName;
                            roadNumbersArray[originRoadX, i] = originRoadNumber;
                            originRoadNumber++;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as generateSingleRoad, with the per-cell check and write moved into
    /// generateSingleRoadCell. A false result from that call ends the walk, and branches are laid
    /// by generateSingleRoad.
    /// </summary>
    private void generateSingleRoadX(ProceduralCell[,] array, int originRoadX, int originRoadY, int direction, bool isFirstRoad, float newRoadsPercent)
    {
        string originRoadName = CreateNewRoadName();
        int originRoadNumber = 1;
        newRoadsPercent -= decreasePercentRoads;
        if (direction == 0)
        {
            //Vertical
            int previouslyFilled = originRoadX;
            int newDirection = 1;
            if (isFirstRoad)
            {
                for (int i = originRoadX; i < row; i++)
                {
                    //At least one of the three adjacent cells must be empty.
                    if (!generateSingleRoadCell(array, i, originRoadY, originRoadName, originRoadNumber))
                    {
                        break;
                    }
                    if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                    }
                }
            }
            else
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    int initRoad = UnityEngine.Random.Range(0, Mathf.Max(0, originRoadX - row / 5));
                    for (int i = initRoad; i < originRoadX; i++)
                    {
                        if (!generateSingleRoadCell(array, i, originRoadY, originRoadName, originRoadNumber))
                        {
                            break;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                        }
                    }
                }
                if (UnityEngine.Random.value > 0.5f)
                {
                    int endOfRoad = UnityEngine.Random.Range(Mathf.Min(originRoadX + row / 5, row), row);
                    for (int i = originRoadX; i < endOfRoad; i++)
                    {
                        if (!generateSingleRoadCell(array, i, originRoadY, originRoadName, originRoadNumber))
                        {
                            break;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, i, originRoadY, newDirection, false, newRoadsPercent);
                        }
                    }
                }
            }

        }
        else
        {
            //Horizontal
            int previouslyFilled = originRoadY;
            int newDirection = 0;

            if (isFirstRoad)
            {
                for (int i = originRoadY; i < column; i++)
                {
                    if (!generateSingleRoadCell(array, originRoadX, i, originRoadName, originRoadNumber))
                    {
                        break;
                    }
                    if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                    {
                        previouslyFilled = i;
                        generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                    }
                }
            }
            else
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    int initRoad = UnityEngine.Random.Range(0, Mathf.Max(0, originRoadY - column / 5));
                    for (int i = initRoad; i < originRoadY; i++)
                    {
                        if (!generateSingleRoadCell(array, originRoadX, i, originRoadName, originRoadNumber))
                        {
                            break;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                        }
                    }
                }
                if (UnityEngine.Random.value > 0.5f)
                {
                    int endOfRoad = UnityEngine.Random.Range(Mathf.Min(originRoadY + column / 5, column), column);
                    for (int i = originRoadY; i < endOfRoad; i++)
                    {
                        if (!generateSingleRoadCell(array, originRoadX, i, originRoadName, originRoadNumber))
                        {
                            break;
                        }
                        if (UnityEngine.Random.value < newRoadsPercent && Mathf.Abs(previouslyFilled - i) > 1)
                        {
                            previouslyFilled = i;
                            generateSingleRoad(array, originRoadX, i, newDirection, false, newRoadsPercent);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false where a road at x,y would run alongside another road. It returns true
    /// otherwise, including when the cell already held road and was left unchanged.
    /// </summary>
    private bool generateSingleRoadCell(ProceduralCell[,] array, int x, int y, string roadName, int roadNumber)
    {
        try
        {
            //At least one of the three adjacent cells must be empty.
            if (array[x, y - 1].road != MapRoad.None && array[x - 1, y - 1].road != MapRoad.None)
            {
                return false;
            }
            if (array[x, y - 1].road != MapRoad.None && array[x + 1, y - 1].road != MapRoad.None)
            {
                return false;
            }
            if (array[x, y + 1].road != MapRoad.None && array[x - 1, y + 1].road != MapRoad.None)
            {
                return false;
            }
            if (array[x, y + 1].road != MapRoad.None && array[x + 1, y + 1].road != MapRoad.None)
            {
                return false;
            }
        }
        catch (IndexOutOfRangeException)
        {
        }
        // Writes a free cell as a TwoLanes road with the given name and number, and flags it as a
        // bridge if it is water.
        if (array[x, y].road == MapRoad.None)
        {
            if (array[x, y].isWater)
            {
                array[x, y].isBridge = true;
            }
            array[x, y].road = MapRoad.TwoLanes;
            roadNamesArray[x, y] = roadName;
            roadNumbersArray[x, y] = roadNumber;
            roadNumber++;
        }
        return true;
    }

    /// <summary>
    /// Names, colours and counts the cell object just placed, using the grid entry at the current
    /// countdown position. The first index is column - 1 and the second row - 1; because the grid
    /// is square both stay in range. The first cell placed reads the far corner, [119,119] on a 120
    /// grid, then [118,119].
    /// </summary>
    private void changeMapCellType(GameObject go)
    {
        ProceduralCell cellData = mapCellsGrid[column - 1, row - 1];
        // Hands the cell data to the cell object before any of the checks below.
        go.GetComponent<ProceduralCellObject>().setValues(cellData);
        // The checks run in priority order. Road wins over any construction and over water, so a
        // bridge shows as Road. Water shows only on cells with none of the listed constructions,
        // and a cell matching nothing keeps the prefab's own name and colour.
        if (cellData.road != MapRoad.None)
        {
            go.name = "Road";
            go.GetComponent<ProceduralCellObject>().roadName = roadNamesGrid[column - 1, row - 1];
            // Only road cells parse a number, and those always received one of at least 1 when
            // they were laid.
            go.GetComponent<ProceduralCellObject>().roadNumber = int.Parse(roadNumberGrid[column - 1, row - 1]);
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.cyan;
            totalRoads++;
        }
        else if (cellData.construction == MapConstruction.Urban)
        {
            go.name = "Urban";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.red;
            // Only kinds that raise a total here can be matched by the load callbacks in
            // checkLoadingState.
            totalBuildings++;
        }
        else if (cellData.construction == MapConstruction.Suburban)
        {
            go.name = "Suburban";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.grey;
            totalResidentials++;
        }
        else if (cellData.construction == MapConstruction.CBD)
        {
            go.name = "CBD";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.black;
            totalSkyscrapers++;
        }
        else if (cellData.construction == MapConstruction.Park)
        {
            go.name = "Park";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.green;
            totalParks++;
        }
        else if (cellData.construction == MapConstruction.Parking)
        {
            go.name = "Parking";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.yellow;
            totalParkings++;
        }
        else if (cellData.construction == MapConstruction.Barn)
        {
            // Barn, Monument and Water cells are named and coloured but raise no total.
            go.name = "Barn";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.white;
        }
        else if (cellData.construction == MapConstruction.Monument)
        {
            go.name = "Monument";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = Color.blue;
        }
        else if (cellData.isWater)
        {
            go.name = "Water";
            go.transform.Find("Plane").GetComponent<Renderer>().material.color = new Color(0.2f,0.2f,0.7f);
        }
        incrementalButtonId++;
    }

    /// <summary>
    /// One layout step. It places the cell at the marker's next position; once the row is finished
    /// it hands over to GenerateRow, and otherwise it waits about 0.01 s and restarts itself
    /// through RegenerateColumn.
    /// </summary>
    IEnumerator GenerateColumn()
    {
        // Skipped when the row is already used up, so a step never places more than one cell.
        if (column > 0)
        {
            //Move horizontaly const units
            marker.Translate(0, 0, parcelSize);
            //Create a new Cube image
            GameObject go = Instantiate(Resources.Load<GameObject>(markerName));
            // By this point the marker has already stepped one parcel along its z axis, so the
            // first cell of each row sits one parcel past the row origin.
            go.gameObject.transform.position = marker.position;
            // Scales the prefab to cover exactly one parcel on x and z while keeping its own
            // height.
            go.gameObject.transform.localScale = new Vector3(parcelSize, go.gameObject.transform.localScale.y,parcelSize);
            go.gameObject.transform.parent = cellsRoot.transform;
            changeMapCellType(go);
            // Counting down after placing means the next call reads the grid entry one step nearer
            // index 0.
            column--;
        }
        //Back to the scratch if (column is finished)
        if (column <= 0)
        {
            // column is reset before GenerateRow starts, so the next row begins at the full width
            // stored in columnBase.
            column = columnBase;
            //Move vertically const units
            StartCoroutine("GenerateRow");
        }
        yield return new WaitForSeconds(0.01f);

        // Schedules the next cell. The restart goes through RegenerateColumn so that only one
        // column coroutine runs at a time.
        RegenerateColumn();
    }

    /// <summary>
    /// Advances to the next row. It stops the column coroutine, moves this object one parcel along
    /// x, puts the marker back on it and counts row down. Rows with counters N down to 1 are laid,
    /// N in all; when row reaches 0 it shows cellsRoot and sets isTaskOver.
    /// </summary>
    IEnumerator GenerateRow()
    {
        StopCoroutine("GenerateColumn");
        if (row > 0)
        {
            //Move vertically only 1 unit
            transform.Translate(parcelSize, 0, 0);
            //Now the marker will be with the same position of the GameObjectGenerator
            marker.transform.position = transform.position;
            //decrease the row number
            row--;
        }
        //Finished tasks
		if (row <= 0) {
            // Cells were placed under cellsRoot throughout the layout; activating it here makes
            // sure the finished grid is enabled.
            cellsRoot.gameObject.SetActive(true);
            StopAllCoroutines();
			// Once this is set, RegenerateColumn only stops coroutines and checkLoadingState can
			// start matching counts.
			isTaskOver = true;
		}
		
        // Restarts the column loop for the new row before the wait. When the task is over this
        // call only stops coroutines.
        RegenerateColumn();
        yield return new WaitForSeconds(0.01f);
    }

    /// <summary>
    /// Load callbacks. Each one counts one loaded object of its kind and then rechecks completion.
    /// </summary>
    public void buildingLoaded()
    {
        loadedBuildings++;
        checkLoadingState();
    }

    public void roadLoaded()
    {
        loadedRoads++;
        checkLoadingState();
    }

    public void parkLoaded()
    {
        loadedParks++;
        checkLoadingState();
    }

    public void parkingLoaded()
    {
        loadedParkings++;
        checkLoadingState();
    }

    public void checkLoadingState()
    {
        // Completion compares only buildings and roads, and only after the layout has finished, so
        // callbacks that arrive earlier cannot complete it.
        if (isTaskOver && loadedBuildings == totalBuildings && loadedRoads == totalRoads)
        {
        }
    }

    /// <summary>
    /// Writes the three serialized strings to their own files, replacing earlier saves. The JSON
    /// goes into the file named Saved_city.csv, and WriteLine adds a line terminator after each
    /// string.
    /// </summary>
    private void SaveMap()
    {
        StreamWriter writerCells = File.CreateText(getSavedMapPath());
        writerCells.WriteLine(cellsJson);
        writerCells.Close();

        StreamWriter writerRoadNames = File.CreateText(getSavedRoadNamesPath());
        writerRoadNames.WriteLine(csvRoadNames);
        writerRoadNames.Close();

        StreamWriter writerRoadNumbers = File.CreateText(getSavedRoadNumbersPath());
        writerRoadNumbers.WriteLine(csvRoadNumbers);
        writerRoadNumbers.Close();
    }

    /// <summary>
    /// Restores only the three strings; readCSVFile has to run afterwards to rebuild the grids.
    /// Each string read back ends with the terminator SaveMap wrote.
    /// </summary>
    private void LoadMap()
    {
        //Load the csvFile contents in a string
		cellsJson = File.ReadAllText (getSavedMapPath ());
		csvRoadNames = File.ReadAllText (getSavedRoadNamesPath ());
        csvRoadNumbers = File.ReadAllText(getSavedRoadNumbersPath());
    }

    /// <summary>
    /// Each path getter creates the folder first, so writing to the returned path does not fail for
    /// a missing directory. CreateDirectory leaves an existing folder as it is.
    /// </summary>
    public string getSavedMapPath() {
        Directory.CreateDirectory(getCSVPath());
        return getCSVPath() + "/Saved_city.csv";
    }

    public string getSavedRoadNamesPath() {
        Directory.CreateDirectory(getCSVPath());
        return getCSVPath() + "/Saved_roads_names.csv";
    }

    public string getSavedRoadNumbersPath() {
        Directory.CreateDirectory(getCSVPath());
        return getCSVPath() + "/Saved_roads_numbers.csv";
    }

    /// <summary>
    /// Singleplayer missions and free roaming share the CSV folder, and any other game type uses
    /// CSVMultiplayer, both under Application.persistentDataPath. The choice is made on every call,
    /// so it follows the current game type.
    /// </summary>
    private string getCSVPath()
    {
        if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING)
        {
            return getSingleplayerCSVPath();
        }
        return getMultiplayerCSVPath();
    }

    public static string getSingleplayerCSVPath() {
        return Application.persistentDataPath + "/CSV";
    }

    public static string getMultiplayerCSVPath()
    {
        return Application.persistentDataPath + "/CSVMultiplayer";
    }
}
