using Xunit;

public class LevelCodeTests : Playing
{
	[Fact]
	public void LevelCodesDecodeEncodeAndRejectBadCodes()
	{
		Start("game_screen_forest");
		// 000010 is 31; five characters, or a stray a, give -1.
		Assert.Equal(31, board.DecodeLevelId("000010"));
		Assert.Equal("000010", board.EncodeLevelId(31));
		Assert.Equal(123456789, board.DecodeLevelId(board.EncodeLevelId(123456789)));
		Assert.Equal(-1, board.DecodeLevelId("00001"));
		Assert.Equal(-1, board.DecodeLevelId("00001a"));
	}
}
