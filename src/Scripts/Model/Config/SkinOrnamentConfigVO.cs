/// <summary>
/// Ornament config row like SkinConfigVO with extra part and body columns; Parse reads eight
/// columns, so a shorter row throws.
/// </summary>
public class SkinOrnamentConfigVO {
    public string type;
    /// <summary>
    /// name starts as an empty string rather than null until Parse sets it.
    /// </summary>
    public string name = string.Empty;
    public string bundle;
    public string img;
    public string model;
    public string material;
    public string pic;
    public string part;
    public string body;

	public void Parse(string[] str) {
		name = str[0];
		bundle = str[1];
		img = str[2];
		model = str[3];
		material = str[4];
		pic = str[5];
        part = str[6];//近视镜片 新增字段（头部：""，眼镜：glass，胡须：avatar_huzi，头发：avatar_toufa ）
        body = str[7];//近视镜片 新增字段（头部：bip001_head，眼镜：avatar_yanjing001，胡须：""，头发：""）删掉部位的文件也会删除骨骼的文件，该参数无效
	}

    /// <summary>
    /// Copies every field, including type, which Parse never sets, so a caller can change the copy
    /// without touching the stored entry.
    /// </summary>
    public SkinOrnamentConfigVO clone(){
        SkinOrnamentConfigVO vo = new SkinOrnamentConfigVO();
        vo.type = this.type;
        vo.name = this.name;
        vo.bundle = this.bundle;
        vo.img = this.img;
        vo.model = this.model;
        vo.material = this.material;
        vo.pic = this.pic;
        vo.part = this.part;
        vo.body = this.body;
        return vo;
    }
}
