/// <summary>
/// User profile fields bound from JSON; login_token identifies the session.
/// </summary>
public class UserData
{
	public string id;
	// 用户昵称
	public string username;
	// 手机号
	public string phone;
	// 邮箱
	public string email;
	// 积分
	public string score;
	// 头像URL
	public string avatar;
	// 个人简介
	public string desc;
	// 注册时间
	public string reg_time;
	// 上次登录时间
	public string last_login_time;
	// 登录token
	public string login_token;
}
