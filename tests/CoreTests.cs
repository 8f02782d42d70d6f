/*
 * Tests for the control library's validators, property access by name, code-item copying, pinyin
 * initials and data-source type values. Every validator check goes through Check, which wraps a
 * raw value in the info object that Validate expects. The tests assert both the verdict and the
 * exact message text, so changing a default message or the wording of a limit fails here.
 */
using System;
using System.Windows.Forms;
using RenleRix.Common.ControlLibrary.Core;
using RenleRix.Common.Text;
using Xunit;

namespace RenleRix.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// A value of any type, null included, reaches Validate wrapped the same way.
        /// </summary>
        private static ValidateResult Check(Validator validator, object value)
        {
            return validator.Validate(new ValidateObjectInfo(value));
        }

        [Fact]
        public void ValidatorsPassAndFailWithTheirMessages()
        {
            Assert.True(Check(new NotNullValidator(), "a").IsValid);
            ValidateResult empty = Check(new NotNullValidator(), "");
            Assert.False(empty.IsValid);
            // An empty string counts as empty and gets the default message, since no Message was
            // set.
            Assert.Equal("此项内容不能为空", empty.ErrorInfo);

            LengthValidator length = new LengthValidator { MinLength = 2, MaxLength = 4 };
            Assert.True(Check(length, "abc").IsValid);
            Assert.Null(Check(length, "abc").ErrorInfo);
            // Each limit's message embeds the limit itself: five characters exceed the maximum of
            // 4, and one character falls short of the minimum of 2.
            Assert.Equal("内容长度过长，不能超过4个字符", Check(length, "abcde").ErrorInfo);
            Assert.Equal("内容长度过短，不能少于2个字符", Check(length, "a").ErrorInfo);

            ExpressionValidator expression = new ExpressionValidator { Expression = @"\d+" };
            Assert.True(Check(expression, "12").IsValid);
            // \d+ finds digits in "12a", yet the check fails, so the pattern has to match the
            // whole value and not just part of it.
            ValidateResult letters = Check(expression, "12a");
            Assert.False(letters.IsValid);
            Assert.Equal("表达式验证未通过", letters.ErrorInfo);
        }

        [Fact]
        public void ValidatorsSurviveSerializeAndDeserialize()
        {
            NotNullValidator notNull = new NotNullValidator { Message = "必填" };
            // Deserialize runs on an instance and returns object, so the result is cast back to
            // the concrete type. The round trip must keep Message and still enforce the rule.
            NotNullValidator notNullBack = (NotNullValidator)notNull.Deserialize(notNull.Serialize());
            Assert.Equal("必填", notNullBack.Message);
            Assert.False(Check(notNullBack, null).IsValid);

            LengthValidator length = new LengthValidator { MinLength = 3, MaxLength = 8, Message = "长度" };
            LengthValidator lengthBack = (LengthValidator)length.Deserialize(length.Serialize());
            Assert.Equal(3, lengthBack.MinLength);
            Assert.Equal(8, lengthBack.MaxLength);
            Assert.Equal("长度", lengthBack.Message);

            ExpressionValidator expression = new ExpressionValidator { Expression = @"[a-z]+\d", Message = "格式不对" };
            ExpressionValidator expressionBack = (ExpressionValidator)expression.Deserialize(expression.Serialize());
            Assert.Equal(@"[a-z]+\d", expressionBack.Expression);
            // A Message that has been set replaces the default failure text.
            Assert.Equal("格式不对", Check(expressionBack, "12").ErrorInfo);
            Assert.Equal("正则表达式验证", expressionBack.ValidatorName);
        }

        [Fact]
        public void PropertyOperatorSetsAndReadsByName()
        {
            using (TextBox box = new TextBox())
            {
                PropertyOperator op = new PropertyOperator(box);
                op.SetPropertyValue("Text", "律师");
                op.SetPropertyValue("Enabled", false);
                // Setting a property the control lacks is ignored rather than thrown. Reading it
                // back gives an empty string, not null.
                op.SetPropertyValue("NoSuchProperty", 1);
                Assert.Equal("律师", box.Text);
                Assert.Equal("律师", op.GetPropertyValue("Text"));
                Assert.Equal(false, op.GetPropertyValue("Enabled"));
                Assert.Equal("", op.GetPropertyValue("NoSuchProperty"));
            }
        }

        [Fact]
        public void AYCodeCopiesAreIndependent()
        {
            AYCode code = new AYCode { Code = "01", Content = "民事", ParentCode = "0" };
            AYCode copy = code.CopyData();
            AYCode renamed = code.CopyData("刑事");
            // The copy is changed afterwards, which shows it shares no state with the original.
            // The original's ToString yields its Content.
            copy.Content = "改";
            Assert.Equal("民事", code.ToString());
            Assert.Equal(new[] { "01", "刑事", "0" }, new[] { renamed.Code, renamed.Content, renamed.ParentCode });
            Assert.Equal(new[] { "01", "0" }, new[] { copy.Code, copy.ParentCode });
        }

        [Fact]
        public void SpellTableGivesInitialsThatPinyinInputFinds()
        {
            Assert.Equal("zg", SpellTable.FormatToChineseSpell("中国"));
            Assert.Equal("zg", SpellTable.FormatToChineseSpell("zg"));
            // Only Chinese characters become initials; the hyphen, digit, Latin letter and
            // full-width comma pass through unchanged.
            Assert.Equal("bj-2a，", SpellTable.FormatToChineseSpell("北京-2a，"));
            // The initials of a phrase contain those of its prefix, so typed initials find the
            // longer name by substring search.
            Assert.Contains(SpellTable.FormatToChineseSpell("zg"), SpellTable.FormatToChineseSpell("中国银行"));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("  ", true)]
        [InlineData(0, true)]
        public void NotNullValidatorEmptyValues(object value, bool valid)
        {
            // Whitespace and numeric zero count as filled, because the check neither trims strings
            // nor treats zero as empty; only null fails.
            Assert.Equal(valid, Check(new NotNullValidator(), value).IsValid);
        }

        [Fact]
        public void NotNullValidatorTreatsMinDateAsEmpty()
        {
            // DateTime.MinValue, the default of an unset date, is treated as empty, like null.
            Assert.False(Check(new NotNullValidator(), DateTime.MinValue).IsValid);
            Assert.True(Check(new NotNullValidator(), new DateTime(2020, 1, 1)).IsValid);
        }

        [Fact]
        public void LengthValidatorLimitsKeepMinBelowMax()
        {
            // Setting only MinLength lifts MaxLength to match it, 5 here.
            LengthValidator onlyMin = new LengthValidator { MinLength = 5 };
            Assert.Equal(5, onlyMin.MaxLength);
            // The initializer sets MaxLength 10 first, so MinLength 15 is then clamped down to 10.
            LengthValidator clamped = new LengthValidator { MaxLength = 10, MinLength = 15 };
            Assert.Equal(10, clamped.MinLength);
            // A MaxLength below the current MinLength of 10 is not taken, so MaxLength stays 10.
            clamped.MaxLength = 3;
            Assert.Equal(10, clamped.MaxLength);
        }

        [Fact]
        public void LengthValidatorCountsTrimmedTextAndZeroMaxPassesAll()
        {
            LengthValidator length = new LengthValidator { MinLength = 2, MaxLength = 2 };
            // The value is trimmed before it is counted: "  ab " has length 2 and passes the 2..2
            // limit. null fails the minimum.
            Assert.True(Check(length, "  ab ").IsValid);
            Assert.False(Check(length, null).IsValid);
            // A validator with no limits set passes even 500 characters, so a zero MaxLength means
            // no upper bound.
            Assert.True(Check(new LengthValidator(), new string('x', 500)).IsValid);
        }

        [Fact]
        public void ExpressionValidatorAnchorsAlternationAndSkipsEmpty()
        {
            // The expression is trimmed and the whole alternation is anchored. So "ab" fails,
            // although a bare a|b would match its start, and "b" passes.
            ExpressionValidator expression = new ExpressionValidator { Expression = " a|b " };
            Assert.True(Check(expression, "b").IsValid);
            Assert.False(Check(expression, "ab").IsValid);
            // A null value skips the pattern, and an unset Expression accepts any value.
            Assert.True(Check(expression, null).IsValid);
            Assert.True(Check(new ExpressionValidator(), "anything").IsValid);
        }

        [Fact]
        public void ValidateWithoutInfoThrows()
        {
            // Validate rejects a null info object with ArgumentNullException instead of treating
            // it as an empty value.
            Assert.Throws<ArgumentNullException>(() => new LengthValidator().Validate(null));
        }

        [Fact]
        public void DataSourceTypeNamesShareValues()
        {
            // A parameterless DataProviderData defaults to String, and DataCollection is stored as
            // the Collection value.
            Assert.Equal(DataSourceType.String, new DataProviderData().EnumDataType);
            Assert.Equal(DataSourceType.Collection, new DataProviderData(DataSourceType.DataCollection).EnumDataType);
            // The resource names are aliases of existing values, so comparisons and switches
            // cannot tell them apart.
            Assert.Equal(DataSourceType.Collection, DataSourceType.EntityResource);
            Assert.Equal(DataSourceType.DataTable, DataSourceType.DataTableResource);
            Assert.NotEqual(DataSourceType.String, DataSourceType.None);
        }
    }
}
