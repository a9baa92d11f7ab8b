/*
 * Tests the text helpers without any controller: SaPropertyList parsing, printing, copying and
 * updating, and GpConvert's number, hex, section and byte-array conversions.
 */
using IXRIRIO.E33_Utils;
using Xunit;

namespace GProHwForms.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void PropertyListParsesSectionsAndPrintsThemBack()
        {
            // CRLF input split on \n still yields values without \r, and the [] terminator adds no
            // third section; unknown keys read as "" and unknown sections as null.
            SaPropertyList list = new SaPropertyList("[0x00000010]\r\nv=12.5\r\ns=1024\r\n[0x00000020]\r\nv=0\r\n[]\r\n", "\n");
            Assert.Equal(2, list.Count);
            Assert.Equal("12.5", list["0x00000010"]["v"]);
            Assert.Equal((uint)1024, list.Find("0x00000010").GetItemUInt("s"));
            Assert.Null(list["0x00000030"]);
            Assert.Equal("", list["0x00000020"]["s"]);

            SaPropertyList back = new SaPropertyList(list.ToString(), "\n");
            Assert.Equal(list.ToString(), back.ToString());
            // This form puts a blank line between sections and writes no [] terminator.
            Assert.Equal("[0x00000010]\nv=12.5\ns=1024\n\n[0x00000020]\nv=0\n", list.ToStrList_WithExtraLineAfterSection().ToString());
        }

        [Fact]
        public void PropertyListCopyIsDeepAndUpdateTakesValuesOfKnownNames()
        {
            // The copy is deep, so its changes leave src alone; Update then takes values only for
            // keys src already has, so "Neu" is not added.
            SaPropertyList src = new SaPropertyList("Station=3\nKommSperre=0\n", "\n");
            SaPropertyList copy = new SaPropertyList(src);
            copy.SetValue("Station", "4");
            copy.SetValue("Neu", "x");
            Assert.Equal("3", src.GetValue("Station"));
            Assert.Null(src.GetValue("Neu"));

            src.Update(copy);
            Assert.Equal("4", src.GetValue("Station"));
            Assert.Null(src.Find("Neu"));
        }

        [Fact]
        public void ConvertReadsDecimalHexAndRejectsBadInput()
        {
            Assert.Equal((uint)12, GpConvert.ToUInt("12"));
            // A trailing space, letters or null give 0 rather than an exception, and ToFloat below
            // accepts a comma as decimal separator.
            Assert.Equal((uint)0, GpConvert.ToUInt("0 "));
            Assert.Equal((uint)0x84000000, GpConvert.ToUInt("0x84000000"));
            Assert.Equal((uint)0, GpConvert.ToUInt("abc"));
            Assert.Equal(0, GpConvert.ToInt("0x00000000"));
            Assert.Equal(-5, GpConvert.ToInt("-5"));
            Assert.Equal(0, GpConvert.ToInt(null));
            Assert.Equal(2.5f, GpConvert.ToFloat("2,5"));
            Assert.Equal("0x00000400", GpConvert.ToHex(0x400));
            Assert.Equal("[0x84000000]", GpConvert.ToSection("0x84000000"));
            // FromByteArray stops at the first NUL, so "rest" is dropped while the non-ASCII Ä
            // survives the round trip.
            Assert.Equal("Ä1", GpConvert.FromByteArray(GpConvert.ToByteArr("Ä1\0rest")));
        }
    }
}
