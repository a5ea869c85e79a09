/*
 * Coroutine component that waits until Unity's cache is ready, fetches a path with WWW and stores
 * the response text in Text.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class WWWImportControlFile : Presenter
    {
        public string Text { get; protected set; }

        public IEnumerator Load(string path)
        {
            while (false == Caching.ready)
            {
                yield return null;
            }

            using (WWW www = new WWW(path.ToString()))
            {
                yield return www;

                Text = www.text;
            }
        }
    }

}
