using Xunit;

public class SmokeTests
{
    [Fact]
    public void OneKeyRegisterLogsIn()
    {
        H.Login();
        Assert.False(string.IsNullOrEmpty(PersonalInfo.username));
        Assert.True(PersonalInfo.coin > 0);
    }
}
