/*
 * Loads two lists of banned patterns, one per filter type, into a shared static array indexed by
 * EFilterType. The lists come either from files on disk or from Resources text assets. Whichever
 * loader runs first fills the array, and later calls to either loader return at once. The check
 * and masking methods read that array, so a loader must run before them. A nested coroutine
 * downloads the raw text of one list into listText, by filter type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public static class ProhibitWordFilter
{
  /// <summary>
  /// Null means nothing is loaded yet, and both loaders test for it.
  /// </summary>
  private static List<string>[] ProhibitWordList = (List<string>[]) null;
  public static string[] listText;
  /// <summary>
  /// Must match the length of FilterPathFileName, since slot i is loaded from path i and read back
  /// by (int)filterType.
  /// </summary>
  private static readonly int _ProhibitWordFilterCount = 2;
  /// <summary>
  /// Index 0 holds the nick list and index 1 the chat list, in the same order as EFilterType.Nick
  /// and Chat.
  /// </summary>
  private static readonly string[] FilterPathFileName = new string[2]
  {
    "ETC/Filter_Nick",
    "ETC/Filter_Chat"
  };

  public static void LoadProhibitWordList()
  {
    if (ProhibitWordFilter.ProhibitWordList != null)
      return;
    ProhibitWordFilter.ProhibitWordList = new List<string>[ProhibitWordFilter._ProhibitWordFilterCount];
    for (int index1 = 0; index1 < ProhibitWordFilter._ProhibitWordFilterCount; ++index1)
    {
      StreamReader streamReader = new StreamReader(ProhibitWordFilter.FilterPathFileName[index1]);
      ProhibitWordFilter.ProhibitWordList[index1] = new List<string>();
      while (true)
      {
        string str;
        // Each line becomes one entry, blank lines included; CheckProhibitWord skips blank
        // entries.
        if ((str = streamReader.ReadLine()) != null)
          ProhibitWordFilter.ProhibitWordList[index1].Add(str);
        else
          break;
      }
      streamReader.Close();
      Console.ReadLine();
    }
  }

  public static void LoadProhibitWordList_TextAsset()
  {
    if (ProhibitWordFilter.ProhibitWordList != null)
      return;
    ProhibitWordFilter.ProhibitWordList = new List<string>[ProhibitWordFilter._ProhibitWordFilterCount];
    for (int index1 = 0; index1 < ProhibitWordFilter._ProhibitWordFilterCount; ++index1)
    {
      TextAsset resource = Resources.Load(ProhibitWordFilter.FilterPathFileName[index1], typeof (TextAsset)) as TextAsset;
      StringReader stringReader = new StringReader(resource.text);
      ProhibitWordFilter.ProhibitWordList[index1] = new List<string>();
      while (true)
      {
        string str;
        if ((str = ((TextReader) stringReader).ReadLine()) != null)
          ProhibitWordFilter.ProhibitWordList[index1].Add(str);
        else
          break;
      }
    }
  }

  public static string CheckProhibitWord(string sentences, ProhibitWordFilter.EFilterType filterType)
  {
    // Patterns are tried in list order and the first hit wins; each entry is a case-insensitive
    // regular expression, so regex metacharacters in a line act as syntax.
    foreach (string prohibitWord in ProhibitWordFilter.ProhibitWordList[(int) filterType])
    {
      if (!string.IsNullOrEmpty(prohibitWord) && Regex.IsMatch(sentences, prohibitWord, RegexOptions.IgnoreCase))
        return prohibitWord;
    }
    // Null signals that no pattern matched.
    return (string) null;
  }

  public static bool IsContainProhibitWord(string sentences, ProhibitWordFilter.EFilterType filterType)
  {
    return ProhibitWordFilter.CheckProhibitWord(sentences, filterType) != null;
  }

  public static string ModifyProhibitWord(string sentences, ProhibitWordFilter.EFilterType filterType)
  {
    string prohibitWord = ProhibitWordFilter.CheckProhibitWord(sentences, filterType);
    if (prohibitWord != null)
    {
      // Only the first occurrence is masked, one '*' per pattern character: "a bad bad" with "bad"
      // gives "a *** bad".
      char[] charArray = sentences.ToCharArray();
      // IndexOf looks for the pattern text literally and with case, so a hit that differs in case
      // or needs regex syntax gives -1 and leaves the sentence as it was.
      int startIndex = sentences.IndexOf(prohibitWord);
      if (startIndex != -1)
      {
        for (int index = 0; index < prohibitWord.Length; ++index)
          charArray[startIndex++] = '*';
      }
      sentences = new string(charArray);
    }
    return sentences;
  }

  public class DownloadProhibitWordFilter
  {
    public IEnumerator DownloadProhibitWordList(string path, ProhibitWordFilter.EFilterType filterType)
    {
      // Waits one frame at a time until the cache system reports ready.
      while (!Caching.ready)
      {
        yield return (object) null;
      }

      using (WWW www = new WWW(path.ToString()))
      {
        // Yielding the WWW suspends the coroutine until the download completes.
        yield return (object) www;
        // listText must already hold a slot for this filter type's index.
        ProhibitWordFilter.listText[(int) filterType] = www.text;
      }
    }
  }

  [Serializable]
  public enum EFilterType
  {
    Nick,
    Chat,
  }
}
