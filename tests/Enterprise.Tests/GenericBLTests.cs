/*
 * Checks three helpers of the generic business layer against fixed inputs: password encryption
 * that is deterministic and reversible, a CSV splitter that respects quoting, and a message-code
 * lookup backed by a shipped file.
 */
using LORVETRO.GenericBL;
using Xunit;

namespace Enterprise.Tests
{
    public class GenericBLTests
    {
        // A stored password is compared with EncryptPassword of what is typed, and gateway
        // passwords are read back with DecryptPassword.
        [Fact]
        public void PasswordEncryptionIsRepeatableAndReversible()
        {
            string strStored = GenericMethods.EncryptPassword("Pass@123");
            Assert.NotEqual("Pass@123", strStored);
            Assert.Equal(strStored, GenericMethods.EncryptPassword("Pass@123"));
            Assert.Equal("Pass@123", GenericMethods.DecryptPassword(strStored));
        }

        [Fact]
        public void SplitCsvKeepsQuotedCommas()
        {
            // Four fields come back: the quoted "b,c" keeps its comma, the doubled quotes inside
            // quotes collapse to one, and the trailing comma yields a final empty field.
            Assert.Equal(new[] { "a", "b,c", "say \"hi\"", "" }, GenericMethods.SplitCsv("a,\"b,c\",\"say \"\"hi\"\"\","));
        }

        [Fact]
        public void MessageCodesReadFromTheShippedFile()
        {
            Assert.Equal("Client id does not exist", MsgManager.GetMsgCodeValue("WAMF407"));
            Assert.Equal("Trigger orders are checked at XX", MsgManager.GetMsgCodeValue("MF214"));
            // A code that is absent from the file comes back as the code itself, not as empty text
            // or an error.
            Assert.Equal("NOSUCHCODE", MsgManager.GetMsgCodeValue("NOSUCHCODE"));
        }
    }
}
