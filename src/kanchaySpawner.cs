using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places marbles, bombs and props on the free cells of the board's grid. Each cell of _Grid has a
/// Cell component and is named by its index; randomNumber holds the cells still offered for
/// random placement.
/// </summary>
public class kanchaySpawner : MonoBehaviour
{
    public KanchayPool kanchaypool;
    public List<GameObject> kanchayList = new List<GameObject>();
    public List<GameObject> _Grid = new List<GameObject>();
    public List<GameObject> randomNumber = new List<GameObject>();
    public float yPos = 1f;

    [Header("Prefabs")]
    public GameObject playerKancha;
    public GameObject[] kanchay;
    public GameObject goldenKancha;
    public GameObject bomb;

    /// <summary>
    /// Index into randomNumber of a random free cell, which is then marked occupied. The list is
    /// refilled from the free cells of the grid when it is empty.
    /// </summary>
    public int RandomNumberChooser()
    {
        if (randomNumber.Count == 0)
        {
            foreach (GameObject cell in _Grid)
            {
                if (!cell.GetComponent<Cell>().isOccupied)
                {
                    randomNumber.Add(cell);
                }
            }
        }
        List<int> free = new List<int>();
        for (int i = 0; i < randomNumber.Count; i++)
        {
            if (!randomNumber[i].GetComponent<Cell>().isOccupied)
            {
                free.Add(i);
            }
        }
        if (free.Count == 0)
        {
            return Random.Range(0, randomNumber.Count);
        }
        int index = free[Random.Range(0, free.Count)];
        randomNumber[index].GetComponent<Cell>().isOccupied = true;
        return index;
    }

    /// <summary>
    /// Puts the object on a random free cell at height y and records the cell on it, giving back
    /// the cell it held before.
    /// </summary>
    public void setPos(GameObject obj, float y)
    {
        int previous = CellOf(obj);
        GameObject cell = randomNumber[RandomNumberChooser()];
        if (previous >= 0 && previous.ToString() != cell.name)
        {
            freeCell(previous);
        }
        Place(obj, cell, y);
    }

    /// <summary>
    /// Places the object on the given cell and records the cell index on it.
    /// </summary>
    public void Place(GameObject obj, GameObject cell, float y)
    {
        cell.GetComponent<Cell>().isOccupied = true;
        Vector3 p = cell.transform.localPosition;
        obj.transform.position = new Vector3(p.x, y, p.z);
        int index = int.Parse(cell.name);
        EnemyKanchay enemy = obj.GetComponent<EnemyKanchay>();
        PlayerKancha player = obj.GetComponent<PlayerKancha>();
        Bomb bombCell = obj.GetComponent<Bomb>();
        if (enemy != null) enemy.cellOccupiedIndex = index;
        if (player != null) player.CellOccupiedIndex = index;
        if (bombCell != null) bombCell.cellIndexcount = index;
    }

    /// <summary>
    /// Takes a random free cell out of the grid for an object placed on it.
    /// </summary>
    public GameObject TakeRandomCell()
    {
        return randomNumber[RandomNumberChooser()];
    }

    private int CellOf(GameObject obj)
    {
        EnemyKanchay enemy = obj.GetComponent<EnemyKanchay>();
        PlayerKancha player = obj.GetComponent<PlayerKancha>();
        Bomb bombCell = obj.GetComponent<Bomb>();
        if (enemy != null) return enemy.cellOccupiedIndex;
        if (player != null) return player.CellOccupiedIndex;
        if (bombCell != null) return bombCell.cellIndexcount;
        return -1;
    }

    public void freeCell(int index)
    {
        if (index < 0 || index >= _Grid.Count)
        {
            return;
        }
        Cell cell = _Grid[index].GetComponent<Cell>();
        cell.isOccupied = false;
        cell.isAlwaysFill = false;
        cell.isTrigger = false;
    }

    /// <summary>
    /// The first free cell in grid order, taken, at the marbles' height.
    /// </summary>
    public Vector3 CheckFreeCellLinearlySetKanchaPos()
    {
        foreach (GameObject cell in _Grid)
        {
            Cell c = cell.GetComponent<Cell>();
            if (!c.isOccupied)
            {
                c.isOccupied = true;
                Vector3 p = cell.transform.localPosition;
                return new Vector3(p.x, yPos, p.z);
            }
        }
        return new Vector3(0, yPos, 0);
    }

    public void resetCellTrigger()
    {
        foreach (GameObject cell in _Grid)
        {
            cell.GetComponent<Cell>().isTrigger = false;
        }
    }

    /// <summary>
    /// Frees every cell and offers all of them again.
    /// </summary>
    public void ClearGrid()
    {
        for (int i = 0; i < _Grid.Count; i++)
        {
            freeCell(i);
        }
        randomNumber.Clear();
        kanchayList.Clear();
    }

    /// <summary>
    /// Takes a marble from the pool onto a free cell; enemy marbles join kanchayList.
    /// </summary>
    public GameObject SpawnKancha(GameObject prefab, bool isTarget)
    {
        GameObject cell = TakeRandomCell();
        GameObject kancha = kanchaypool.ObjectInstantiate(prefab, cell.transform.localPosition);
        Place(kancha, cell, kancha.transform.childCount > 1 ? 0 : yPos);
        if (kancha.transform.childCount > 1)
        {
            Place(kancha.transform.GetChild(1).gameObject, cell, yPos);
        }
        if (isTarget)
        {
            kanchayList.Add(kancha);
        }
        return kancha;
    }
}
