/*
 * Records the build index of each scene left through LoadScene, so BackLast can return to it, and
 * holds optional ActionResult values on a separate stack that getBundle pops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//场景管理
public class MySceneManager  {

	private static Stack scene = new Stack();
	private static Stack sceneBundle = new Stack();


	public static void LoadScene(string name, ActionResult actionResult = null)
	{
		if(null!= actionResult){
			sceneBundle.Push(actionResult);
		}
		// Pushed before loading, so the stored index is the scene being left.
		scene.Push(getActiveSceneIndex());
		SceneManager.LoadScene(name);
	}

	public static int getActiveSceneIndex()
	{
		return SceneManager.GetActiveScene().buildIndex;
	}

	public static Scene getActiveScene(){
		return SceneManager.GetActiveScene ();

	}

	public static ActionResult getBundle()
	{
		if (sceneBundle.Count > 0)
			return (ActionResult)sceneBundle.Pop();
		
		return null;
	}


	public static void BackLast()
	{
		// With an empty history this stays 0, loading the first scene in the build list.
		int index=0;
		if (scene.Count > 0) {
			index = (int)scene.Pop ();
		}
		SceneManager.LoadScene(index);


	}

	public static void Back()
	{
		SceneManager.LoadScene("enter");


	}

}
