/*
 * Drives one character slot's display: setVO stores the skin data and shows either the filled
 * state (nickname with edit and delete buttons) or the empty state (create button only), and
 * ShowTexture sets the avatar image.
 */
using UnityEngine;

public class CharacterElement : MonoBehaviour {

	public GameObject avatarTexture;
	public GameObject edit_btn;
	public GameObject delete_btn;
	public GameObject create_btn;
	public GameObject nameTf;
	public bool createSwitch = true;

	public SkinInfoVO skinInfoVO;

    /// <summary>
    /// 后台VO对象赋值
    /// </summary>
    /// <param name="vo"></param>
    public void setVO(SkinInfoVO vo = null)
    {
        skinInfoVO = vo;
        // A null VO and a VO whose current is "-1" are both shown as an empty slot.
        if (vo!=null && vo.current != "-1")
        {
            nameTf.transform.GetComponent<UIInput>().value = vo.nick;
            edit_btn.SetActive(true);
            delete_btn.SetActive(true);
            nameTf.SetActive(true);
            create_btn.SetActive(false);
        }
        else
        {
            edit_btn.SetActive(false);
            delete_btn.SetActive(false);
            nameTf.SetActive(false);
            // In an empty slot, createSwitch decides whether the create button appears; false
            // hides every control.
            create_btn.SetActive(createSwitch);
        }
    }


    public void ShowTexture(Texture tex)
    {
        avatarTexture.GetComponent<UITexture>().mainTexture = tex;
    }
}
