using RenleRix.Common.ControlLibrary.Core;
using Xunit;

namespace RenleRix.Tests
{
    public class CoreTests
    {
        [Fact]
        public void NotNullValidatorRefusesEmptyText()
        {
            Assert.False(new NotNullValidator().Validate(new ValidateObjectInfo("")).IsValid);
        }
    }
}
