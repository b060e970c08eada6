/*
 * Checks the draw form by clicking its only button: Click snapshots the list box's items after
 * each click, and both tests read those snapshots.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BonusTest;
using Xunit;

public class FormTests
{
	/// <summary>
	/// Every status a click may list, matched as the whole line.
	/// </summary>
	static readonly Regex Outcome = new Regex(@"^(Level Completed|Life Added|Toggle Nite/Day Mode|\+ (15|20|25|30|45) Seconds|\+ 250|\+ 500)$");

	// The statuses of each click of the button on a shown form.
	static string[][] Click(int times)
	{
		using (var form = new Form1())
		{
			form.Show();
			Button button = form.Controls.OfType<Button>().Single();
			ListBox list = form.Controls.OfType<ListBox>().Single();
			return Enumerable.Range(0, times).Select(i => { button.PerformClick(); return list.Items.Cast<string>().ToArray(); }).ToArray();
		}
	}

	[Fact]
	public void TheButtonListsFortyDrawOutcomes()
	{
		string[][] runs = Click(2);
		Assert.All(runs, run => Assert.Equal(40, run.Length));
		Assert.All(runs[0], status => Assert.Matches(Outcome, status));
	}

	[Fact]
	public void ALevelsTimeBonusesStopPastFortySeconds()
	{
		int stopped = 0;
		foreach (string[] run in Click(50))
			for (int level = 0; level < 8; level++)
			{
				// Each run is read as eight levels of five statuses, 40 in all; a level's time
				// bonuses must come while its total is at most 40, so 15 then 30, reaching 45,
				// allows none after.
				int seconds = 0;
				foreach (string status in run.Skip(level * 5).Take(5))
				{
					Match time = Regex.Match(status, @"^\+ (\d+) Seconds$");
					if (time.Success)
					{
						Assert.True(seconds <= 40, "a time bonus after " + seconds + " seconds");
						seconds += int.Parse(time.Groups[1].Value);
					}
					else if (seconds > 40) stopped++;
				}
			}
		Assert.True(stopped > 0);
	}
}
