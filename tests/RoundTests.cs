/*
 * Plays one full round with an empty callback and expects the game-over header and the message for
 * its score band.
 */
using Xunit;

/// <summary>The example's round, played through the arena scene.</summary>
public class RoundTests : Scene
{
    [Fact]
    public void ARoundEndsWithGameOverAndTheTierTextForItsScore()
    {
        Round round = Round.Play(_ => { });
        // Under 100 and over 2000 each get their own line.
        string tier = round.Score < 100 ? "You didn't even try, did you?"
            : round.Score > 2000 ? "Wow, nice score. Perhaps you should go out more." : "But don't worry, you can always try again!";
        Assert.Equal(("Game over", tier), (round.Header, round.Text));
        Assert.True(round.Score > 0);
    }
}
