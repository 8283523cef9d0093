/*
 * Checks both UserInfoVO parsers: parseByConfig reads a comma-split saved line by position, and
 * parse reads the userinfo object of a LitJson answer, turning numeric id 12 into the string "12".
 */
using LitJson;
using Xunit;

public class UserTests
{
	[Fact]
	public void SavedLineParsesInTheOrderLoginWritesIt()
	{
		UserInfoVO vo = new UserInfoVO();
		vo.parseByConfig("7,nick,pw,qq1,138,dev,a@b.c".Split(","[0]));
		Assert.Equal(new[] { "7", "nick", "pw", "qq1", "138", "dev", "a@b.c" },
			new[] { vo.id, vo.nickname, vo.password, vo.qq, vo.phone, vo.deviceid, vo.email });
	}

	[Fact]
	public void LoginAnswerParsesThroughLitJson()
	{
		JsonData answer = JsonMapper.ToObject("{\"msg\":1,\"userinfo\":{\"id\":12,\"nickname\":\"n\",\"password\":\"p\",\"qq\":\"\",\"phone\":\"\",\"deviceid\":\"d\",\"email\":\"e@x\"}}");
		UserInfoVO vo = new UserInfoVO();
		vo.parse(answer["userinfo"]);
		Assert.Equal(1, (int)answer["msg"]);
		Assert.Equal("12", vo.id);
		Assert.Equal("e@x", vo.email);
	}
}
