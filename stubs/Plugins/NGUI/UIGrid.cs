// Stand-in for NGUI's UIGrid (2.0.x) with the project's additions (AddChildFromTemplate,
// ClearActivedChild, DelChildrenWithName, UpdateVisibleGameObject, AutoHideUnVisible, maxPerColumn,
// width): lays its active children out in cells, maxPerLine to a line and, when maxPerColumn is set,
// maxPerColumn lines to a page, pages side by side.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public int maxPerColumn = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Project addition: set by the paged lists whose rows are hidden outside their panel.
    public bool AutoHideUnVisible = false;

    private List<Transform> ActiveChildren()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.active)
                list.Add(t);
        }
        return list;
    }

    // Column and row of the i-th laid-out child.
    private void CellOf(int i, out int col, out int row)
    {
        int perPage = (maxPerLine > 0 && maxPerColumn > 0) ? maxPerLine * maxPerColumn : 0;
        int page = perPage > 0 ? i / perPage : 0;
        int j = perPage > 0 ? i % perPage : i;
        int x = maxPerLine > 0 ? j % maxPerLine : j;
        int y = maxPerLine > 0 ? j / maxPerLine : 0;
        if (arrangement == Arrangement.Horizontal)
        {
            col = page * maxPerLine + x;
            row = y;
        }
        else
        {
            col = page * maxPerColumn + y;
            row = x;
        }
    }

    public void Reposition()
    {
        List<Transform> children = ActiveChildren();
        for (int i = 0; i < children.Count; ++i)
        {
            int col, row;
            CellOf(i, out col, out row);
            Transform t = children[i];
            t.localPosition = new Vector3(cellWidth * col, -cellHeight * row, t.localPosition.z);
        }
    }

    // Project addition: width of the laid-out cells.
    public float width
    {
        get
        {
            int count = ActiveChildren().Count;
            int maxCol = -1;
            for (int i = 0; i < count; ++i)
            {
                int col, row;
                CellOf(i, out col, out row);
                if (col > maxCol)
                    maxCol = col;
            }
            return (maxCol + 1) * cellWidth;
        }
    }

    private Transform ChildNamed(string name, GameObject except)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t.name == name && t.gameObject != except)
                return t;
        }
        return null;
    }

    // Project addition: an active copy of the template under the grid, named name. With bForceNew
    // false a child already named name is reused (and activated) instead.
    public GameObject AddChildFromTemplate(GameObject template, string name, bool bForceNew)
    {
        Transform old = bForceNew ? null : ChildNamed(name, template);
        GameObject go;
        if (old != null)
        {
            go = old.gameObject;
        }
        else
        {
            go = Object.Instantiate(template) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = template.transform.localPosition;
            go.transform.localRotation = template.transform.localRotation;
            go.transform.localScale = template.transform.localScale;
            go.name = name;
        }
        go.SetActiveRecursively(true);
        return go;
    }

    // Project addition: destroys the active children; inactive ones (the templates) stay.
    public void ClearActivedChild()
    {
        foreach (Transform t in ActiveChildren())
        {
            t.gameObject.SetActiveRecursively(false);
            Object.Destroy(t.gameObject);
        }
    }

    // Project addition: destroys the child named name; false when there is none.
    public bool DelChildrenWithName(string name)
    {
        Transform t = ChildNamed(name, null);
        if (t == null)
            return false;
        t.gameObject.SetActiveRecursively(false);
        Object.Destroy(t.gameObject);
        return true;
    }

    // Project addition: hides the widgets of the children whose cell lies outside the panel's clip
    // area and shows the others.
    public void UpdateVisibleGameObject(UIPanel panel)
    {
        if (panel == null)
            return;
        Vector4 clip = panel.clipRange;
        foreach (Transform t in ActiveChildren())
        {
            Vector3 pos = panel.transform.InverseTransformPoint(t.position);
            bool visible = (clip.z <= 0f || Mathf.Abs(pos.x - clip.x) < (clip.z + cellWidth) / 2f)
                && (clip.w <= 0f || Mathf.Abs(pos.y - clip.y) < (clip.w + cellHeight) / 2f);
            UIPanel.HideWidgets(t.gameObject, !visible);
        }
    }
}
