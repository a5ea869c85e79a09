/*
 * Checks the static game tables and the word filter that the lobby tests rely on. The loop is
 * reset before and after each test so that no game object or frame state leaks between tests. A
 * GameFactory is built on a bare GameObject, and it serves item rows by code, by index and by net
 * package id.
 */
using UnityEngine;
using Xunit;

public class DataTableTests : System.IDisposable
{
    public DataTableTests()
    {
        // Reset happens both before and after each test, so a failed test still leaves the next
        // one a clean loop.
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    [Fact]
    public void FactoryServesRowsByIndexCodeAndPackageId()
    {
        GameFactory factory = new GameObject("GameEngine").AddComponent<GameFactory>();

        dfItemInfo item = factory.GetItemInfo("FP05501");
        Assert.Equal(5501, item.iFactoryIndex);
        // A lower-case code returns the same row object, so code lookup ignores case and hands out
        // shared instances rather than copies.
        Assert.Same(item, factory.GetItemInfo("fp05501"));
        Assert.Same(item, factory.GetNetPackageItem(item.netPackageID));
        Assert.Equal("FP05501", factory.GetFactoryItem<dfShopInfo>(5).strItemCode);
        Assert.Equal(4, factory.GetFactoryItemCount<dfVIPInfo>());
        // An unknown code or index gives null rather than throwing, and callers are expected to
        // check for it.
        Assert.Null(factory.GetItemInfo("FP99999"));
        Assert.Null(factory.GetFactoryItem<dfShopInfo>(9999));
    }

    [Fact]
    public void XmlTableGivesStringsNumbersAndLists()
    {
        DF_XmlManager xml = new DF_XmlManager();
        xml.Initialize();
        DF_XmlManager.DF_XmlDocument doc = xml.GetXmlDoc();

        Assert.Equal("Reload behind cover.", doc.GetString(3001, "Text"));
        Assert.Equal(3, doc.GetInt(5000, "Count"));
        Assert.Equal(new[] { 0.5f, 1f, 2.5f }, doc.GetValues(5000, "Rates"));
    }

    [Fact]
    public void ProhibitedWordsAreDetectedAndMasked()
    {
        ProhibitWordFilter.LoadProhibitWordList_TextAsset();

        // Masking keeps the length of the word: the six letters of "stupid" become six asterisks,
        // and the words around it are left untouched.
        Assert.Equal("you ****** bot", ProhibitWordFilter.ModifyProhibitWord("you stupid bot", ProhibitWordFilter.EFilterType.Chat));
        // The Nick filter matches regardless of case, which is why a name such as "admin7" is
        // refused when an account names itself.
        Assert.True(ProhibitWordFilter.IsContainProhibitWord("I am Admin", ProhibitWordFilter.EFilterType.Nick));
        Assert.False(ProhibitWordFilter.IsContainProhibitWord("hello", ProhibitWordFilter.EFilterType.Chat));
    }
}
