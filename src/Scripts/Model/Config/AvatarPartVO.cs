public class AvatarPartVO {
    public string name;
    public string path; // 部位目录 avatar\shenti\部位名称 ，（资源根目录下） 备注：几个关键性的部位（头部，身体）资源id，外层目录名称，AvatarSubmesh名称 都一致，
    //更换捏模式下很容易控制。

    public void Parse(string[] str) {
        name = str[0];
        path = str[1];
    }
}
