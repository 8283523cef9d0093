/*
 * Fills one friend row, either from a friend record through setVO or from a phone contact through
 * setPhoneVO, and switches which buttons and labels show for each case.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour
{
    public GameObject face, hd_btn, zh_btn, edit_btn, nieren_btn,txtlabel;
    
    public UILabel txtName;


	public FriendInfoVO vo;    
	public PhoneConfigVO pvo;

	public void setVO(FriendInfoVO fvo)//好友列表
	{
        vo = fvo;
        txtName.text = vo.name;
		// Statuses other than "0" and "1" leave the pinch button as it was.
		if(fvo.status == "0")
		{
			nieren_btn.SetActive(true);

		}
		else if(fvo.status == "1")
		{
			nieren_btn.SetActive(false);
		}


        // The head picture arrives later through a callback, possibly after this row has been
        // destroyed.
        Common.head.getHeadBySkinID(vo.skinid, ShowHeadSnap);   


	}

    public void ShowHeadSnap(Texture tex)
    {
        // Unity's bool test on the object skips a face that is unset or already destroyed.
        if (face)
        {
            face.GetComponent<UITexture>().mainTexture = tex;
       
        }
    }

    public void setPhoneVO(PhoneConfigVO pvo)
    {

        this.pvo = pvo;
        // The row is reset to the edit-only layout first, so the status check below can then hide
        // the edit button.
        setEditBtn ();
        txtName.text = pvo.name;
        if (pvo.name == string.Empty)
            txtName.text = "没有名字";

        if (pvo.status == "2")//已经添加过了
        {

            edit_btn.SetActive(false);
			txtlabel.SetActive(true);
			
        }

    }

	public void setEditBtn()
	{		
        hd_btn.SetActive(false);
        zh_btn.SetActive(false);
        edit_btn.SetActive(true);	
        nieren_btn.SetActive(false);
	}
}
