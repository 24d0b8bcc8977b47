using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps grid cells at a fixed aspect ratio that fit the rect width, shrinking them when the height
/// would overflow. Runs in edit mode too, so the layout updates in the editor.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup), typeof(RectTransform))]
[ExecuteAlways]
public class GridAspectCellSize : MonoBehaviour
{
    GridLayoutGroup grid;
    RectTransform rect;

    public int columns = 3; // Количество колонок
    public float spacing = 10f; // Отступ между ячейками
    public float padding = 20f; // Общий отступ сетки
    public float aspectRatio = 1f; // Соотношение сторон ячеек (ширина / высота)

    void OnEnable()
    {
        grid = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        UpdateCellSize();
    }

    void Update()
    {
        // In edit mode only OnEnable and OnValidate recalculate, so per-frame resizing happens
        // only while playing.
        if (Application.isPlaying)
            UpdateCellSize();
    }

    void OnValidate()
    {
        grid = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        UpdateCellSize();
    }
    
    // Метод для пересчёта размера ячеек на основе соотношения сторон
    void UpdateCellSize()
    {
        // Zero or negative columns or aspect ratio would divide by zero or give nonsense sizes, so
        // nothing changes.
        if (grid == null || rect == null || columns <= 0 || aspectRatio <= 0) return;

        // Рассчитываем размеры ячейки с учётом отступов и соотношения сторон
        float totalSpacing = spacing * (columns - 1);
        float totalPadding = padding;
        // Example: width 400, 3 columns, spacing 10, padding 20 gives (400 - 20 - 20) / 3 = 120.
        float cellWidth = (rect.rect.width - totalSpacing - totalPadding) / columns;
        float cellHeight = cellWidth / aspectRatio;
        
        
        // Height limit divides by columns as well, so it assumes as many rows as columns.
        float maxCellHeight = (rect.rect.height - totalSpacing - totalPadding) / columns;
        if (cellHeight > maxCellHeight)
        {
            cellHeight = maxCellHeight;
            // Width is recomputed from the capped height to keep the aspect ratio.
            cellWidth = cellHeight * aspectRatio;
        }

        // Устанавливаем новые значения
        grid.cellSize = new Vector2(cellWidth, cellHeight);
        grid.spacing = new Vector2(spacing, spacing);
        // Total padding is split evenly between left and right; top and bottom are left as set.
        grid.padding.left = grid.padding.right = Mathf.RoundToInt(padding / 2);
    }
}
