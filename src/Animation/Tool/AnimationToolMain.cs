/*
 * Coordinates an animation editing tool. On Awake it registers its asset manager, its config
 * manager and itself in the shared Common holder, initialises config, and finds the
 * AnimationFactory that renders the animation. UI panels call its public methods to edit fields,
 * play the timeline, and create, save or delete entries, and it forwards each call to the factory
 * or to the other panels. Animation entries live in Common.config.AnimationInfoConfig keyed by id
 * and are stored as a CSV file under the data path. Saving first asks the factory for a cover
 * image and writes the row only inside that callback, and every write rewrites the whole file
 * before refreshing config and the list panel.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AnimationToolMain : MonoBehaviour
{
    public GameObject AnimationFactoryGO;

    public AnimationFactory animation;
    public GameObject FilePanel;
    public GameObject TimeLinePanel;
    public GameObject ControlPanel;
    public GameObject ListPanel;

    private void Awake()
    {
        Common.asset = GetComponent<AssetManager>();
        Common.config = GetComponent<ConfigManager>();
        // Config is initialised in Awake, ahead of Start, because Start reads defaultSkinInfoVO
        // from it.
        Common.config.InitConfig();
        Common.animationToolMain = GetComponent<AnimationToolMain>();
        animation = AnimationFactoryGO.GetComponent<AnimationFactory>();
    }

    private void Start()
    {
       
        animation.SetAvatarSkinInfo(Common.config.defaultSkinInfoVO);
    }

    /// <summary>
    /// Current playback time as shown by the control panel; the timeline panel stamps new and
    /// selected keyframes with it.
    /// </summary>
    public string curTime
    {
        get { return ControlPanel.GetComponent<AnimationToolControlPanel>().curTime; }

    }


    /// <summary>
    /// Loads a stored entry into the editor: the file panel fields, the timeline rows, the control
    /// panel's step and the factory all receive the same VO.
    /// </summary>
    public void SetAnimationInfo(AnimationInfoVO vo)
    {
        FilePanel.GetComponent<AnimationToolFilePanel>().SetAnimationInfo(vo);
        TimeLinePanel.GetComponent<AnimationToolTimeLinePanel>().SetAnimationInfo(vo);
        ControlPanel.GetComponent<AnimationToolControlPanel>().step = vo.step;

        animation.setAnimationInfoVO(vo);
    }

    /// <summary>
    /// Clears the factory's clip and both panels, then proposes the next id as one above the
    /// largest key: for keys "3", "7" and "12" the new id is "13", and with no entries it is "1".
    /// Every key must parse as an int. Nothing is saved until SaveAnimation.
    /// </summary>
    public void NewAnimation()
    {
        animation.cleanClip();

        int maxId = 0;
        Dictionary<string, AnimationInfoVO> animationInfoConfig = Common.config.AnimationInfoConfig;

        foreach (KeyValuePair<string, AnimationInfoVO> entry in animationInfoConfig)
        {
            int vid = int.Parse(entry.Key);
            if (vid > maxId)
            {
                maxId = vid;
            }
        }

        FilePanel.GetComponent<AnimationToolFilePanel>().reset();
        FilePanel.GetComponent<AnimationToolFilePanel>().id = (maxId + 1).ToString();
        FilePanel.GetComponent<AnimationToolFilePanel>().state = AnimationToolFilePanel.STATE_NEW_FILE;

        TimeLinePanel.GetComponent<AnimationToolTimeLinePanel>().reset();
    }

    /// <summary>
    /// From here saving continues in a callback: the factory renders a cover image and passes it to
    /// drawCoverImageSucc, where validation and the file write happen.
    /// </summary>
    public void SaveAnimation()
    {
        animation.drawCoverImage(drawCoverImageSucc);

    }

    /// <summary>
    /// Removes the entry whose id is in the file panel from the in-memory dictionary and rewrites
    /// the CSV from the entries that remain. An id that is not in the dictionary does nothing.
    /// </summary>
    public void DelAnimation()
    {
        string id = FilePanel.GetComponent<AnimationToolFilePanel>().id;
        Dictionary<string, AnimationInfoVO> animationInfoConfig = Common.config.AnimationInfoConfig;
        if (animationInfoConfig.ContainsKey(id))
        {
            animationInfoConfig.Remove(id);
            // Header row; its column order must match the per-field order below and in
            // drawCoverImageSucc. Rows end in \r.
            string info = "id,type,path,item,position,scale,right,left,timeline,snap,desc,step,teshu,objectionable\r";
            foreach (KeyValuePair<string, AnimationInfoVO> entry in animationInfoConfig)
            {

                AnimationInfoVO vo = entry.Value;
                info += vo.id + ",";
                info += vo.type + ",";
                info += vo.path + ",";
                info += vo.item + ",";
                info += vo.position + ",";
                info += vo.scale + ",";
                info += vo.right + ",";
                info += vo.left + ",";
                info += vo.timeline + ",";
                info += vo.snap + ",";
                info += vo.desc + ",";
                info += vo.step + ",";
                info += vo.teshu + ",";
                info += vo.objectionable + "\r";
            }

            SaveFile(Application.dataPath + "/version/config/animationInfo.csv", info);
        }
    }

    /// <summary>
    /// Builds a VO from the file panel and the factory. Type, path and item are checked in that
    /// order, and the first empty one sets the status text and returns before any file is written.
    /// </summary>
    private void drawCoverImageSucc(Texture2D tex)
    {
        AnimationInfoVO vo = new AnimationInfoVO();
        vo.id = FilePanel.GetComponent<AnimationToolFilePanel>().id;
        vo.type = FilePanel.GetComponent<AnimationToolFilePanel>().type;
        if (vo.type == string.Empty)
        {
            FilePanel.GetComponent<AnimationToolFilePanel>().state = AnimationToolFilePanel.STATE_NO_TYPE;
            return;
        }
        vo.path = animation.path;
        if (vo.path == string.Empty)
        {
            FilePanel.GetComponent<AnimationToolFilePanel>().state = AnimationToolFilePanel.STATE_NO_PATH;
            return;
        }
        vo.item = animation.item;
        if (vo.item == string.Empty)
        {
            FilePanel.GetComponent<AnimationToolFilePanel>().state = AnimationToolFilePanel.STATE_NO_ITEM;
            return;
        }
        vo.position = animation.position;
        vo.scale = animation.scale;

        vo.right = animation.right;
        vo.left = animation.left;
        vo.timeline = animation.timeline;
        vo.snap = animation.curTime;
        //CSV里逗号分列, 回车分行: 描述中的逗号换成全角, 换行换成空格
        vo.desc = FilePanel.GetComponent<AnimationToolFilePanel>().desc.Replace(",", "，").Replace("\r", " ").Replace("\n", " ");
        vo.step = animation.step;
        vo.teshu = animation.teshu;
        vo.objectionable = FilePanel.GetComponent<AnimationToolFilePanel>().objectionable;

        // Writes the cover as PNG-encoded bytes to Animation/<id>.jpg, the path the list panel
        // loads thumbnails from.
        byte[] btsc = tex.EncodeToPNG();
        File.WriteAllBytes(Application.dataPath + "/Animation/" + vo.id + ".jpg", btsc);

        string info = "id,type,path,item,position,scale,right,left,timeline,snap,desc,step,teshu,objectionable\r";
        Dictionary<string, AnimationInfoVO> animationInfoConfig = Common.config.AnimationInfoConfig;

        // The rewrite keeps the dictionary's order. A row with the same id is written from vo in
        // its place; replace stays false only for a new id, whose row is appended at the end.
        bool replace = false;
        foreach (KeyValuePair<string, AnimationInfoVO> entry in animationInfoConfig)
        {

            AnimationInfoVO eVO = entry.Value;
            if (eVO.id == vo.id)
            {
                // Rebinding the local variable changes only what is written; the dictionary entry
                // itself is not changed here.
                eVO = vo;
                replace = true;
            }

            info += eVO.id + ",";
            info += eVO.type + ",";
            info += eVO.path + ",";
            info += eVO.item + ",";
            info += eVO.position + ",";
            info += eVO.scale + ",";
            info += eVO.right + ",";
            info += eVO.left + ",";
            info += eVO.timeline + ",";
            info += eVO.snap + ",";
            info += eVO.desc + ",";
            info += eVO.step + ",";
            info += eVO.teshu + ",";
            info += eVO.objectionable + "\r";
        }

        if (!replace)
        {
            info += vo.id + ",";
            info += vo.type + ",";
            info += vo.path + ",";
            info += vo.item + ",";
            info += vo.position + ",";
            info += vo.scale + ",";
            info += vo.right + ",";
            info += vo.left + ",";
            info += vo.timeline + ",";
            info += vo.snap + ",";
            info += vo.desc + ",";
            info += vo.step + ",";
            info += vo.teshu + ",";
            info += vo.objectionable + "\r";
        }

        SaveFile(Application.dataPath + "/version/config/animationInfo.csv", info);

    }

    /// <summary>
    /// In either branch CreateText creates the file or truncates an existing one, so the whole
    /// content is replaced. WriteLine adds a line terminator after the last \r row.
    /// </summary>
    private void SaveFile(string path, string info)
    {

        StreamWriter sw ;
        FileInfo t = new FileInfo(path);
        if(!t.Exists)
        {
            //如果此文件不存在则创建
            sw = t.CreateText();
        }
        else
        {
            sw = t.CreateText();
        }
        //以行的形式写入信息
        sw.WriteLine(info);
        //关闭流
        sw.Close();
        //销毁流
        sw.Dispose();

        // The refresh runs only after the stream is closed and disposed.
        updateConfig();
    }

    /// <summary>
    /// Refreshes the config dictionary first, then rebuilds the list panel, which reads that
    /// dictionary.
    /// </summary>
    private void updateConfig()
    {
        Common.config.updateAnimationInfoConfig();
        ListPanel.GetComponent<AnimationToolListPanel>().updateList();
    }


    public void SetPath(string path)
    {
        animation.path = path;
    }

    public void ShowItem(string item)
    {
        animation.item = item;
    }

    public void ShowRight(string right="")
    {
        animation.right = right;
    }

    public void ShowLeft(string left="")
    {
        animation.left = left;
    }

    /// <summary>
    /// Combines the two teshu fields into "item&amp;weizhi", the form the file panel splits on
    /// '&amp;' when loading. If either field is empty the value is cleared: ("a", "b") gives
    /// "a&amp;b", while ("a", "") gives "".
    /// </summary>
    public void ShowTeshu(string item, string weizhi)
    {
        if (item != string.Empty && weizhi != string.Empty)
            animation.teshu = item + "&" + weizhi;
        else
            animation.teshu = string.Empty;
    }

    //==========time line=============

    public void play()
    {
        // Reading the timeline property also clears the timeline panel's selection, so no row
        // keeps following the play time during playback.
        animation.timeline = TimeLinePanel.GetComponent<AnimationToolTimeLinePanel>().timeline;
        animation.step = ControlPanel.GetComponent<AnimationToolControlPanel>().step;
        animation.play();
    }

    public void pause()
    {
        animation.pause();
    }


    public void stop()
    {
        animation.stop();
    }

    public void playToTime(string time)
    {
        animation.playToTime(time);
    }



    /// <summary>
    /// Applies the expression to the factory and records it on the timeline: the selected row is
    /// overwritten, or else a new row stamped with curTime is added.
    /// </summary>
    public void editExpression(ExpressionConfigVO vo)
    {
        animation.editExpression(vo);
        TimeLinePanel.GetComponent<AnimationToolTimeLinePanel>().addExpression(vo);
    }

}
