/*
 * Applies a custom board texture to this object's material when the player's setting enables it,
 * taking the texture from a shared cache or loading it from the saved path. Awake fills the static
 * cache with the inspector textures, Start hands the renderer's material to LoadPic, and the
 * coroutine adds each downloaded texture under its URL so later boards reuse it without loading
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    private GameObject board;
    public Texture2D[] textureArray;
    private static Dictionary<string, Texture> textureDictionary = new Dictionary<string, Texture>();
    void Awake()
    {
        Setting.GetPlayerPrefsInfo();
        for (int i = 0; i < textureArray.Length; i++)
        {
            string key = "Memory://" + textureArray[i].name;
            if (!textureDictionary.ContainsKey(key))
            {
                textureDictionary.Add(key, textureArray[i]);
            }
        }
    }
    void Start()
    {
        board = gameObject;
        LoadPic(board.GetComponent<Renderer>().material);
    }
    public void LoadPic(Material mat)
    {
        if (Setting.isCustomBoard)
        {
            string path = PlayerPrefs.GetString("BoardPicPath", string.Empty);
            if (path != string.Empty)
            {
                if (textureDictionary.ContainsKey(path))
                {
                    mat.mainTexture = textureDictionary[path];
                }
                else
                {
                    WWW www = new WWW(path);
                    StartCoroutine(WaitForLoadPic(mat, www));
                }
            }
        }
    }
    System.Collections.IEnumerator WaitForLoadPic(Material mat, WWW www)
    {
        // Waits for the request to finish before the error and texture are read.
        yield return www;
        if (www.error != null)
        {
            Debug.Log("网络连接失败！");
        }
        else if (www.isDone)
        {
            mat.mainTexture = www.texture;
            textureDictionary.Add(www.url, www.texture);
        }
    }
}
