using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void AngleLayoutGroupStacksChildrenDownATiltedLine()
    {
        var list = new GameObject("list", typeof(RectTransform));
        var rect = (RectTransform)list.transform;
        rect.sizeDelta = new Vector2(200f, 300f);
        var group = list.AddComponent<VerticalAngleLayoutGroup>();
        JsonUtility.FromJsonOverwrite("{\"m_Spacing\":10,\"m_Angle\":30,\"m_ChildForceExpandHeight\":false}", group);
        var items = new RectTransform[3];
        for (int i = 0; i < items.Length; i++)
        {
            var item = new GameObject("item" + i, typeof(RectTransform));
            item.transform.SetParent(list.transform, false);
            item.AddComponent<LayoutElement>().preferredHeight = 50f;
            items[i] = (RectTransform)item.transform;
        }
        EngineLoop.Frame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

        float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
        Assert.Equal(new Vector2(100f, -25f), items[0].anchoredPosition);
        for (int i = 0; i < items.Length; i++)
        {
            Assert.Equal(new Vector2(200f, 50f), items[i].sizeDelta);
            float down = items[0].anchoredPosition.y - items[i].anchoredPosition.y;
            Assert.Equal(60f * i, down, 3);
            Assert.Equal(down * tan, items[i].anchoredPosition.x - items[0].anchoredPosition.x, 3);
        }
    }
}
