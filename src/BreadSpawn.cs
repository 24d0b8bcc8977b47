/*
 * Places bread pickups when the scene wakes. It first destroys Bread objects already in the
 * MainMap scene. It then picks a target count from the current order's index and spreads that many
 * copies of a prefab over a grid of tiles. CreateGrid buckets authored points into _sizeGrid cells
 * between two border transforms and counts the non-empty tiles, and it must have filled _tiles
 * before Awake runs. SpawnBreads visits tiles in random order and places one bread per tile,
 * putting any surplus on the earliest tiles drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds bread totals for order indices 0, 1 and 2; SetBreadCount picks one of these fields.
/// </summary>
[Serializable]
public class BreadCountForOrder
{
    public int stars1;
    public int stars2;
    public int stars3;
}

public class BreadSpawn : MonoBehaviour
{
    [Header("Settings For Marta")]
    [SerializeField] private BreadCountForOrder _breadCountForOrder;
    [SerializeField] private Vector2 _sizeGrid;
    [SerializeField] private List<Transform> _breadPoins;

    [Space(50)]
    [Header("Prefab and Borders")]
    [SerializeField] private GameObject _prefab;
    [SerializeField] private Transform _lowerLeftBorder;
    [SerializeField] private Transform _topRightBorder;
    
    [Header("Hide settings")]
    [SerializeField] private List<BreadTile> _tiles;
    /// <summary>
    /// Counts the tiles holding at least one point; SpawnBreads uses it to work out how many breads
    /// go beyond one per tile.
    /// </summary>
    [SerializeField] private int _tilesWithBreadCount;
    
    
    private int _currentBreadCount;
    
    void Awake()
    {
        // Clearing runs before spawning, so the search finds only breads that existed before this
        // spawn.
        ClearScene();
        SetBreadCount();
        SpawnBreads();
    }

    void SetBreadCount()
    {
        // A null SelectedOrder or an index outside 0 to 2 means no bread is spawned.
        var orderDetails = new OrderDetails();
        if (orderDetails.SelectedOrder != null)
        {
            switch (orderDetails.OrderIndex)
            {
                case 0:
                    _currentBreadCount = _breadCountForOrder.stars1;
                    break;
                case 1:
                    _currentBreadCount = _breadCountForOrder.stars2;
                    break;
                case 2:
                    _currentBreadCount = _breadCountForOrder.stars3;
                    break;
                default:
                    _currentBreadCount = 0;
                    break;
            }
        }
        else
        {
            _currentBreadCount = 0;
        }
    }

    void SpawnBreads()
    {
        // Removing tiles from this copy leaves _tiles intact, but points taken by SpawnFromTile
        // are removed from the shared BreadTile lists.
        var tiles = new List<BreadTile>(_tiles);
        // For example, 8 breads and 5 non-empty tiles give 3 extra, placed on the first tiles
        // drawn for as long as their points last; a negative value means some tiles get no bread.
        var extraBreadCount = _currentBreadCount - _tilesWithBreadCount;

        var random = new System.Random();
        
        
        while (tiles.Count > 0 && _currentBreadCount > 0)
        {
            var index = random.Next(tiles.Count);
            var tile = tiles[index];

            if (tile.BreadPositions.Count == 0)
            {
                tiles.RemoveAt(index);
                continue;
            }
            
            SpawnFromTile(tile, random);
            _currentBreadCount--;
            
            while (extraBreadCount > 0 && tile.BreadPositions.Count > 0)
            {
                SpawnFromTile(tile, random);
                extraBreadCount--;
                _currentBreadCount--;
            }
            
            // Each tile is visited once, whatever points remain on it.
            tiles.RemoveAt(index);
        }
    }

    void SpawnFromTile(BreadTile tile, System.Random rand)
    {
        // A random remaining point is picked and then removed, so no point is used twice.
        var positionIndex = rand.Next((tile.BreadPositions.Count));

        var point = tile.BreadPositions[positionIndex];
        
        Instantiate(_prefab, point, Quaternion.identity, transform);
        tile.BreadPositions.RemoveAt(positionIndex);
    }

    void ClearScene()
    {
        // This also finds inactive Bread objects; the scene check keeps only those in the loaded
        // MainMap scene.
        var targets = Resources.FindObjectsOfTypeAll<Bread>().Where(bread => bread.gameObject.scene == SceneManager.GetSceneByName("MainMap")).ToList();
        
        foreach (var target in targets) {
            Destroy(target.gameObject);
        }
    }

    public void CreateGrid()
    {
        _tiles = new List<BreadTile>();
        _tilesWithBreadCount = 0;
        
        for (int i = 0; i < _sizeGrid.x; i++)
        {
            for (int j = 0; j < _sizeGrid.y; j++)
            {
                BreadTile tile = new BreadTile()
                {
                    BreadPositions = new List<Vector3>()
                };
                
                _tiles.Add(tile);
            }
        }

        foreach (var point in _breadPoins)
        {
            // The column comes from the point's x offset divided by the cell width; for example,
            // borders at x 0 and 100 with 4 columns give a width of 25, so x 60 maps to column 2.
            var i = (int)((point.position.x - _lowerLeftBorder.position.x) / ((_topRightBorder.position.x - _lowerLeftBorder.position.x) / _sizeGrid.x));
            var j = (int)((point.position.z - _lowerLeftBorder.position.z) / ((_topRightBorder.position.z - _lowerLeftBorder.position.z) / _sizeGrid.y));

            // Tiles are stored column-major, so with 3 rows, column 2 row 1 is index 7.
            var index = i * (int)_sizeGrid.y + j;

            _tiles[index].BreadPositions.Add(point.position);
        }

        foreach (var tile in _tiles)
        {
            if(tile.BreadPositions.Count == 0)
                continue;
            
            _tilesWithBreadCount++;
        }
    }
}
