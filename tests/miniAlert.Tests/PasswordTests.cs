/*
 * Checks that Form1.jiemi undoes Form1.jiami for both ASCII and Chinese text, and that jiemi
 * returns an empty string for the input 123456.
 */
using miniAlert;
using Xunit;

namespace miniAlert.Tests
{
    public class PasswordTests
    {
        [Fact]
        public void StoredPasswordRoundTrips()
        {
            Assert.Equal("secret123", Form1.jiemi(Form1.jiami("secret123")));
            Assert.Equal("密码abc", Form1.jiemi(Form1.jiami("密码abc")));
            Assert.Equal("", Form1.jiemi("123456"));
        }
    }
}
