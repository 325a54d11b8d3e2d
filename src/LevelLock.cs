/*
 * Drives one level button, whose shown sprite doubles as its lock state, so a click starts the
 * level in the UnblockMe scene only while the unlocked sprite is set.
 */
using UnityEngine;

public class LevelLock : MonoBehaviour {

    public int LevelNo;
    public  bool isLocked;
    public Sprite LockImg;
    public Sprite UnLockImg;
	void Start () {
	
	}
    public void SetLevel(int no)
    {
		LevelNo = no;
        transform.FindChild("LevelText").GetComponent<TextMesh>().text =no.ToString();
    }
    public void SetLock(bool lockk=true)
    {
        if (lockk)
        {
            transform.GetComponent<SpriteRenderer>().sprite = LockImg;
            // Clearing the label hides the number; a later SetLevel call writes it back.
            transform.FindChild("LevelText").GetComponent<TextMesh>().text = string.Empty;
        }
        else {
            transform.GetComponent<SpriteRenderer>().sprite= UnLockImg;
        }
    }
    void OnMouseDown()
    {
      if (transform.GetComponent<SpriteRenderer>().sprite == UnLockImg)
      {
        WorldSelection.Obj.Loading.SetActive(true);
        // Stored in a static so the chosen level carries into the scene loaded next.
        GameController.currLevel = LevelNo;
        Application.LoadLevel("UnblockMe");
      }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
