/*
 * Builds a grid of cell objects around the player, scatters pickups and hazards over it, then
 * carves a maze through the cells. Start fixes the grid size, and CreateGrid spawns the cells, the
 * edge triggers and the items. SetAdjacents then links each cell to its neighbours in a shuffled
 * order, and SetStart plus FindNext run a depth-first walk from cell (0,0). The walk uses Set as a
 * stack and trims each cell's Adjacents as cells are visited, so these calls must run in this
 * order. Item placement is tracked separately in the _Cells occupancy array.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Grid : MonoBehaviour {
	public Transform CellPrefab;
	public Vector3 GridSize;
	public int GridRandomDelta;
	public float Buffer;

	private List<Vector3> Directions;
	/// <summary>
	/// Current carving path used as a stack, with the top at index 0.
	/// </summary>
	private List<Transform> Set = new List<Transform>();
	/// <summary>
	/// Cells whose every neighbour has already been visited.
	/// </summary>
	private List<Transform> CompletedSet = new List<Transform>();
	public List<List<Transform>> AdjSet;

	public bool IsRandomGridSize;

	/// <summary>
	/// Cell transforms indexed [x, z] in grid coordinates.
	/// </summary>
	private Transform[,] GridArr;

	/// <summary>
	/// Occupancy for item placement, where true means the cell is taken.
	/// </summary>
	private bool[,] _Cells;

	public GameObject treePrefab, questionPrefab, bonusPrefab, anvilPrefab, bombPrefab, bottlePrefab, coffeePrefab, smallDuckPrefabBlue, smallDuckPrefabRed, smallDuckPrefabWhite, jumperPrefab;

	void Start () {
		// Insane mode gives a square grid whose side is GridSize.x, truncated to an integer.
		if (PlayerPrefs.GetInt("GroupInsane") == 1) {
			GridSize = new Vector3((int)GridSize.x, 0, (int)GridSize.x);
		} else {
			// The integer Random.Range excludes its upper bound, so GridSize.x 20 with delta 3
			// gives 17 to 22. Both axes are drawn around GridSize.x.
			int x = Random.Range((int)GridSize.x - GridRandomDelta, (int)GridSize.x + GridRandomDelta);
			int z = Random.Range((int)GridSize.x - GridRandomDelta, (int)GridSize.x + GridRandomDelta);
			GridSize = new Vector3(x, 0, z);
		}
		CreateGrid ();
		SetAdjacents ();
		SetStart(0, 0);
		FindNext ();
	}

	public void CreateGrid()
	{
		int gridX = (int)GridSize.x;
		int gridZ = (int)GridSize.z;
		GridArr = new Transform[gridX, gridZ];

		for (int x = 0; x < gridX; ++x)
		{
			for (int z = 0; z < gridZ; ++z)
			{
				Transform newCell = Instantiate(CellPrefab,
					new Vector3(x, 0, z) * Buffer, Quaternion.identity);
				newCell.name = string.Format("({0},0,{1})", x, z);
				newCell.parent = transform;

				// Position holds grid coordinates, while the world position is scaled by Buffer.
				newCell.GetComponent<Cell>().Position = new Vector3(x, 0, z);
				GridArr[x, z] = newCell;
			}
		}

		// Middle cell: a size of 20 gives 9, and 21 gives 10.
		int xmid = ((int)(GridSize.x - 1) / 2);
		int zmid = ((int)(GridSize.z - 1) / 2);

		GameObject.FindWithTag("Player").transform.position = GridArr[xmid, zmid].position + Vector3.up;

		//edge collider
		GameObject[] edgeColliders = new GameObject[4];
		// Four trigger boxes tagged "leveledge" on layer 9, 200 units tall.
		for (int i = 0; i < edgeColliders.Length; i++) {
			edgeColliders [i] = new GameObject ("edgeCollider");
			edgeColliders [i].AddComponent<BoxCollider> ();
			edgeColliders [i].GetComponent<BoxCollider> ().isTrigger = true;
			edgeColliders [i].tag = "leveledge";
			edgeColliders [i].layer = 9;
		}
		// Each box sits one Buffer beyond the outer row and spans the side plus 2, so it reaches
		// past the corners.
		edgeColliders [0].transform.position = GridArr[(int)GridSize.x - 1, zmid].position + new Vector3 (Buffer, 0, 0);
		edgeColliders [0].GetComponent<BoxCollider> ().size = new Vector3 (1, 200, (GridSize.z * Buffer) + 2);
		edgeColliders [1].transform.position = GridArr[0, zmid].position - new Vector3 (Buffer, 0, 0);
		edgeColliders [1].GetComponent<BoxCollider> ().size = new Vector3 (1, 200, (GridSize.z * Buffer) + 2);
		edgeColliders [2].transform.position = GridArr[xmid, (int)GridSize.z - 1].position + new Vector3 (0, 0, Buffer);
		edgeColliders [2].GetComponent<BoxCollider> ().size = new Vector3 ((GridSize.x * Buffer) + 2, 200, 1);
		edgeColliders [3].transform.position = GridArr[xmid, 0].position - new Vector3 (0, 0, Buffer);
		edgeColliders [3].GetComponent<BoxCollider> ().size = new Vector3 ((GridSize.x * Buffer) + 2, 200, 1);

		_Cells = new bool[gridX, gridZ];

		// Reserves a 5x5 block around the centre so no item spawns next to the player; a width of
		// 20 marks indices 8 to 12.
		int centerX = gridX / 2;
		int centerZ = gridZ / 2;
		for(int i=centerX-2; i<centerX+3; i++)
			for(int j=centerZ-2; j<centerZ+3; j++)
				_Cells[i, j] = true;

		// Integer division truncates toward zero, so a 20x20 grid gives delta 5, bonus 6, anvil 2,
		// bomb 3 and ducks 6. A 10x10 grid gives delta -5 and bonus 4.
		int delta = (gridX + gridZ) / 2 - 15;
		int questionsQuantity = 5;
		int bonusQuantity = 5 + delta / 4;
		int anvilQuantity = 2 + delta / 8;
		int bombQuantity = 3 + delta / 6;
		int smallDuckQuantity = 5 + delta / 3;
		int bottleQuantity = 1;
		int treeQuantity = Random.Range (5, 10);
		int jumperQuantity = Random.Range (3, 7);

		// Difficulty 1 lowers the anvil and bomb counts and 3 raises them; any other value keeps
		// the defaults.
		if (PlayerPrefs.GetInt ("Difficulty") == 1) {
			anvilQuantity = 1 + delta / 12;
			bombQuantity = 1 + delta / 8;
		}
		if (PlayerPrefs.GetInt ("Difficulty") == 3) {
			anvilQuantity = 3 + delta / 8;
			bombQuantity = 4 + delta / 6;
		}

		gameController.totalQuestions = questionsQuantity;

		// Adds to a running total kept across levels.
		PlayerPrefs.SetInt ("TotBonuses", PlayerPrefs.GetInt ("TotBonuses") + bonusQuantity);
		GameObject.Find ("StatBonusesTotal").GetComponent<Text> ().text = PlayerPrefs.GetInt ("TotBonuses").ToString();

		Debug.Log ("Left Free Cells: " + freeCellsQuantity);

		// Earlier calls get first pick of free cells, so later elements are the ones cut short by
		// the free-cell limit.
		createElement(questionPrefab, questionsQuantity, false);
		createElement(bonusPrefab, bonusQuantity, false);
		createElement(anvilPrefab, anvilQuantity, false);
		createElement(bombPrefab, bombQuantity, false);
		createElement(bottlePrefab, bottleQuantity, false);
		createElement(coffeePrefab, bottleQuantity, false);
		createElement(jumperPrefab, jumperQuantity, false);
		createElement(treePrefab, treeQuantity, false);

		// The tags are written on the prefabs, so every later instance copies them; all three are
		// reset before the team choice marks one as the enemy.
		smallDuckPrefabBlue.tag = "smallduck";
		smallDuckPrefabRed.tag = "smallduck";
		smallDuckPrefabWhite.tag = "smallduck";

		// Team A makes red the enemy, B blue and C white; any other value leaves no enemy ducks.
		switch (PlayerPrefs.GetString ("Team")) {
		case "A":
			smallDuckPrefabRed.tag = "smallduckenemy";
			break;
		case "B":
			smallDuckPrefabBlue.tag = "smallduckenemy";
			break;
		case "C":
			smallDuckPrefabWhite.tag = "smallduckenemy";
			break;
		}

		createElement(smallDuckPrefabBlue, smallDuckQuantity, true);
		createElement(smallDuckPrefabWhite, smallDuckQuantity, true);
		createElement(smallDuckPrefabRed, smallDuckQuantity, true);

		Debug.Log("Left Free Cells: " + freeCellsQuantity);
	}

	private void createElement(GameObject _element, int _quantity, bool _staticBatching) {
		int sizeX = (int)GridSize.x;
		int sizeZ = (int)GridSize.z;

		// Retries random cells until the quantity is placed. Once fewer than 100 free cells remain
		// the count is zeroed, so at most the current pick is placed and the loop then ends.
		while (_quantity > 0) {
			if (freeCellsQuantity < 100)
				_quantity = 0;
			// Picks 1 to size-3, keeping the 3x3 block below inside the array.
			int tmpX = Random.Range (1, sizeX - 2);
			int tmpZ = Random.Range (1, sizeZ - 2);
			if (!_Cells [tmpX, tmpZ]) { // free cell

				// Marks the chosen cell and its eight neighbours, so no two items touch.
				for (int i = tmpX-1; i < tmpX+2; i++)
					for (int j = tmpZ-1; j < tmpZ+2; j++)
						_Cells [i, j] = true;
				
				_quantity--;
				Instantiate (_element, new Vector3 (tmpX, -0.1f, tmpZ) * Buffer, Quaternion.identity);
			}
		}
	}

	//calc free cells
	private int freeCellsQuantity {
		// Rescans the whole array on each read.
		get {
			int total = 0;
			foreach (var cell in _Cells) {
				if (!cell)
					total++;
			}
			return total;
		}
	}

	private void clearCells() {
		// Destroys Cell-tagged objects that have no children.
		GameObject[] _allcells = GameObject.FindGameObjectsWithTag ("Cell");

		foreach (GameObject cell in _allcells) {
			if (cell.transform.childCount == 0)
				Destroy (cell);
		}
	}

	void SetStart(int x, int z)
	{
		// Pushes the start cell and unlinks it from its neighbours so the walk never returns to
		// it.
		Set.Insert(0, GridArr[x, z]);
		GridArr[x, z].GetComponent<Cell>().IsOpened = true;

		foreach (Transform cell in Set[0].GetComponent<Cell>().Adjacents)
			cell.GetComponent<Cell>().Adjacents.Remove(Set[0]);
	}

	void SetRandomNumbers()
	{
		// Gives each child a weight from 0 to 9 and shows it as text.
		foreach (Transform cell in transform)
		{
			int rnd = Random.Range(0, 10);
			cell.GetComponentInChildren<TextMesh>().text = rnd.ToString();
			cell.GetComponent<Cell>().Weight = rnd;
		}
	}

	void SetAdjacents()
	{
		for (int x = 0; x < GridSize.x; x++)
			for (int z = 0; z < GridSize.z; z++)
			{
				if (!GridArr[x, z]) continue;
				// Starting at a random direction and wrapping (2 gives 2,3,0,1) shuffles each
				// cell's Adjacents. FindNext always takes the first entry, so this order sets the
				// maze shape.
				int rndID = Random.Range(0, 4);
				for (int i = 0; i < 4; i++) SetAdjacentByID((rndID + i) % 4, x, z);
			}
	}

	void SetAdjacentByID(int ID, int ix, int iz)
	{
		// IDs 0 and 1 are -x and +x, 2 and 3 are -z and +z; out-of-range neighbours are skipped.
		// Adjacents is consumed by the walk, while AllAdjacents keeps the full list.
		Transform cell = GridArr[ix, iz];
		Cell cellCell = cell.GetComponent<Cell>();

		switch (ID)
		{
		case 0:
			if (ix - 1 >= 0 && GridArr[ix - 1, iz])
			{
				cellCell.Adjacents.Add(GridArr[ix - 1, iz]);
				cellCell.AllAdjacents.Add(GridArr[ix - 1, iz]);
			}
			break;

		case 1:
			if (ix + 1 < GridSize.x && GridArr[ix + 1, iz])
			{
				cellCell.Adjacents.Add(GridArr[ix + 1, iz]);
				cellCell.AllAdjacents.Add(GridArr[ix + 1, iz]);
			}
			break;

		case 2:
			if (iz - 1 >= 0 && GridArr[ix, iz - 1])
			{
				cellCell.Adjacents.Add(GridArr[ix, iz - 1]);
				cellCell.AllAdjacents.Add(GridArr[ix, iz - 1]);
			}
			break;

		case 3:
			if (iz + 1 < GridSize.z && GridArr[ix, iz + 1])
			{
				cellCell.Adjacents.Add(GridArr[ix, iz + 1]);
				cellCell.AllAdjacents.Add(GridArr[ix, iz + 1]);
			}
			break;

		default:
			break;
		}
	}

	void FindNext()
	{
		// Each step extends the path from the top cell, or moves a cell with no unvisited
		// neighbours to CompletedSet and retries on the cell below it.
		if (Set.Count == 0) return;

		Transform setCell0 = Set[0];
		Cell setCell0Cell = Set[0].GetComponent<Cell>();

		if (setCell0Cell.Adjacents.Count == 0)
		{
			AddToCompletedSet(setCell0);
			FindNext();
			return;
		}

		Transform adjCell0 = Set[0];
		Cell adjCell0Cell = Set[0].GetComponent<Cell>();
		// Leaves adjCell0 as the first remaining neighbour.
		for (int i = 0; i < setCell0Cell.Adjacents.Count; i++)
		{
			adjCell0 = setCell0Cell.Adjacents[0];
			adjCell0Cell = adjCell0.GetComponent<Cell>();
		}

		// Casts from above the current cell toward the neighbour for one cell spacing and removes
		// any Wall between them.
		RaycastHit[] hits = Physics.RaycastAll(setCell0.position + Vector3.up,
			(adjCell0.position - setCell0.position), Buffer);
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.gameObject.tag == "Wall")
			{
				adjCell0Cell.IsOpened = true;
				Destroy(hit.transform.gameObject);
			}
		}

		Set.Insert(0, adjCell0);

		// Unlinks the new cell from all its neighbours, marking it visited.
		foreach (Transform cell in adjCell0Cell.AllAdjacents)
			cell.GetComponent<Cell>().Adjacents.Remove(adjCell0);

		// Schedules the next step through Invoke instead of a direct call.
		if (Set.Count > 0) Invoke("FindNext", 0);
	}

	void AddToCompletedSet(Transform toAdd)
	{
		// Removes the cell from the path and drops its links in both directions.
		Set.Remove(toAdd);
		CompletedSet.Add(toAdd);

		Cell cell = toAdd.GetComponent<Cell>();

		for (int i = cell.AllAdjacents.Count - 1; i >= 0; i--)
		{
			Transform adjCell = cell.AllAdjacents[i];
			Cell adjCellCell = adjCell.GetComponent<Cell>();

			adjCellCell.Adjacents.Remove(toAdd);
			cell.Adjacents.Remove(adjCell);
		}
	}

	public void ResetBall()
	{
		// Puts the player back above the same middle cell that CreateGrid used.
		int xmid = ((int)(GridSize.x - 1) / 2);
		int zmid = ((int)(GridSize.z - 1) / 2);
		GameObject.FindWithTag("Player").transform.position = GridArr[xmid, zmid].position + Vector3.up;
	}
}
