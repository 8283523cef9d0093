/// <summary>
/// Holds one timeline entry; parse fills it from an eight-field string row: field 0 as the integer
/// id, fields 1 to 6 into a new ExpressionConfigVO, field 7 as the time, leaving isApply untouched.
/// </summary>
public class AnimationTimeLineVO
{
	public int id;                              //ID
	public float time;
	public ExpressionConfigVO expressionConfigVO;   //expression配置
	public bool isApply;                        //是否操作
	
	public AnimationTimeLineVO ()
	{
	}
	
	public void parse(string[] str){
		id = int.Parse(str[0]);
		
		expressionConfigVO = new ExpressionConfigVO();
		expressionConfigVO.name = str[1];
		expressionConfigVO.bundle = str[2];
		expressionConfigVO.url =str[3];
		expressionConfigVO.type = str[4];
		expressionConfigVO.part = str[5];
		expressionConfigVO.direction = str[6];
		time = float.Parse(str[7]);
	}
	
}
