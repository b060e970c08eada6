/*
 * Exercises the question pool helper on the bundled question file and, through the main menu, the
 * download of a newer question file from a local HTTP server. Pool builds a helper over a chosen
 * XML file and writes answers into the test's data folder. People maps each bundled question text
 * to its person, so drawn questions and options can be checked against it. Server records each
 * requested path in order and answers from its files dictionary. Tests can therefore assert both
 * what was asked and what ended up in the device's question file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using AllaTiaDataHelper;
using UnityEngine;
using Xunit;

/// <summary>
/// The question pool helper, and the main menu's check for newer questions.
/// </summary>
public class QuestionTests : World
{
	static readonly string Bundled = Path.Combine(AppContext.BaseDirectory, "DHQuestions.xml");
	/// <summary>
	/// ToDictionary throws on load if two bundled items share the same question text.
	/// </summary>
	static readonly Dictionary<string, string> People = XDocument.Load(Bundled).Root.Elements("AllaTiaData")
		.ToDictionary(q => q.Element("Question").Value, q => q.Element("Person").Value);

	AllaTiaHelper Pool(string file = null)
	{
		Directory.CreateDirectory(dataPath);
		var helper = new AllaTiaHelper { DHPathName = file ?? Bundled, DHPathName2 = Path.Combine(dataPath, "answers.xml") };
		helper.LoadXmlData();
		return helper;
	}

	/// <summary>
	/// The last line of a drawn question is the bundled question text; earlier lines, such as the
	/// '[QUOTATION] - name' line of a true/false question, are skipped.
	/// </summary>
	static string PersonOf(AllaTiaHelper helper) { return People[helper.Question.Split('\n').Last()]; }

	[Fact]
	public void QuestionsAreDrawnAnsweredAndTheAnswersSaved()
	{
		// A pool holding as many items of another type as quotations: only quotations are drawn.
		AllaTiaHelper helper = Pool();
		var items = (List<AllaTiaData>)helper.CreateObjectFromXml(File.ReadAllText(Bundled), new List<AllaTiaData>());
		// Each copy gets an ID 100 higher and ItemType 2, doubling the pool with items that a
		// QUOTE draw must skip.
		items.AddRange(items.Select(q => new AllaTiaData { ID = q.ID + 100, ItemType = 2, Person = q.Person, Question = "Another type" }).ToList());
		string mixed = Path.Combine(dataPath, "mixed.xml");
		File.WriteAllText(mixed, helper.CreateXmlString(items));
		helper = Pool(mixed);
		for (int i = 0; i < 20; i++)
		{
			helper.GetQuestion(ItemTypeEnum.QUOTE);
			Assert.StartsWith("[QUOTATION]", helper.Question);
		}
		// An Option[0] of "True" marks a true/false question; otherwise the options are persons
		// and Answer indexes the right one.
		if (helper.Option[0] == "True")
		{
			Assert.Equal("False", helper.Option[1]);
			Assert.Equal(helper.Answer == 0, helper.Question.StartsWith("[QUOTATION] - " + PersonOf(helper) + "\r\n"));
		}
		else
			Assert.Equal(PersonOf(helper), helper.Option[helper.Answer.Value]);
		helper.Response = helper.Answer;
		Assert.True(helper.IsCorrect);
		// Only the answered question is written, so the answers file holds one entry carrying the
		// response given.
		helper.SaveAnswersToFile();

		var saved = (List<AllaTiaData>)helper.CreateObjectFromXml(File.ReadAllText(helper.DHPathName2), new List<AllaTiaData>());
		Assert.Single(saved);
		Assert.Equal(helper.ID, saved[0].ID);
		Assert.Equal(helper.Answer, saved[0].Response);
	}

	[Fact]
	public void TheFirstAnswerDecidesAndIsTheOneRecorded()
	{
		AllaTiaHelper helper = Pool();
		// Draws until the answer is not option 0, so that a first response of 0 is wrong.
		do helper.GetQuestion(); while (helper.Answer == 0);
		helper.Response = 0;
		// The second, correct response is ignored: IsCorrect and Response keep the first answer,
		// and only one entry is recorded.
		helper.Response = helper.Answer;
		Assert.False(helper.IsCorrect);
		Assert.Equal(0, helper.Response);
		Assert.Single(helper.AllaTiaAnswers);
	}

	[Fact]
	public void AnEmptyPoolGivesNoQuestion()
	{
		AllaTiaHelper helper = Pool();
		string empty = Path.Combine(dataPath, "empty.xml");
		File.WriteAllText(empty, helper.CreateXmlString(new List<AllaTiaData>()));
		helper = Pool(empty);
		helper.GetQuestion();
		Assert.Throws<NullReferenceException>(() => helper.Question);
	}

	[Fact]
	public void OptionsNeverRepeatAPersonAndTrueFalseNamesSomeoneElseWhenFalse()
	{
		for (int load = 0; load < 30; load++)
		{
			AllaTiaHelper helper = Pool();
			helper.GetQuestion();
			string person = PersonOf(helper);
			if (helper.Option[0] == "True")
			{
				// "[QUOTATION] - " is 14 characters long, so the named person runs from index 14
				// up to the first carriage return.
				string named = helper.Question.Substring(14, helper.Question.IndexOf('\r') - 14);
				Assert.Equal(helper.Answer == 0, named == person);
				Assert.Contains(named, People.Values);
			}
			else
			{
				Assert.Equal(4, helper.Option.Distinct().Count());
				Assert.All(helper.Option, o => Assert.Contains(o, People.Values));
				Assert.Single(helper.Option, o => o == person);
			}
		}
	}

	// The game's server on this machine, serving the files it is given.
	sealed class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly Dictionary<string, string> files = new Dictionary<string, string>();
		public readonly List<string> asked = new List<string>();
		public readonly string address;

		public Server()
		{
			// Random.Next excludes its upper bound, so the port is between 20000 and 39999.
			int port = new System.Random().Next(20000, 40000);
			address = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(address);
			listener.Start();
			new Thread(() =>
			{
				try
				{
					// Serves one request at a time. Dispose closes the listener, which makes
					// GetContext throw and ends the thread through the empty catch.
					while (true)
					{
						HttpListenerContext c = listener.GetContext();
						string body, path = c.Request.Url.AbsolutePath.TrimStart('/');
						lock (asked) asked.Add(path);
						// A path not in files gets a 404 with an empty body.
						c.Response.StatusCode = files.TryGetValue(path, out body) ? 200 : 404;
						byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "");
						c.Response.OutputStream.Write(bytes, 0, bytes.Length);
						c.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { listener.Close(); }
	}

	static void Until(Func<bool> done)
	{
		// Gives up after 300 frames of 0.025 s, each followed by a 10 ms sleep. It never fails by
		// itself; the assertions that follow do.
		for (int i = 0; i < 300 && !done(); i++) { Host.Frame(0.025f); Thread.Sleep(10); }
	}

	[Fact]
	public void TheMenuReplacesTheDevicesQuestionsWithANewerVersionOnly()
	{
		string device = Path.Combine(dataPath, "DHQuestions.xml");
		string stub = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/questions-server");
		using (var server = new Server())
		{
			foreach (string file in Directory.GetFiles(stub)) server.files[Path.GetFileName(file)] = File.ReadAllText(file);
			sendData.serverAddress = server.address;
			// Edition 0 must not contact the server at all.
			MainMenu();
			Host.Frames(10);
			Assert.Empty(server.asked);

			// Edition 2 fetches questions.json and, finding a newer version, downloads
			// DHQuestions-2.xml and stores version 2.
			MainMenu(2);
			Until(() => PlayerPrefs.GetInt("QuestionsVersion") == 2);
			Assert.Equal(File.ReadAllText(Path.Combine(stub, "DHQuestions-2.xml")), File.ReadAllText(device));

			server.files["DHQuestions-2.xml"] = "same version again";
			Host.Load("mainmenu");
			Until(() => server.asked.Count == 3);
			Host.Frames(10);
			// The second check asks only for questions.json, and the unchanged version means no
			// download.
			Assert.Equal(new[] { "questions.json", "DHQuestions-2.xml", "questions.json" }, server.asked);
			Assert.NotEqual("same version again", File.ReadAllText(device));
		}
	}

	[Fact]
	public void WithNoServerAnsweringTheDevicesQuestionsStay()
	{
		// Disposing at once leaves the address with nothing listening, so the menu's check fails.
		using (var server = new Server()) sendData.serverAddress = server.address;
		MainMenu(2);
		string device = Path.Combine(dataPath, "DHQuestions.xml");
		Until(() => Host.log.Any(l => l.StartsWith("Questions check failed")));
		Assert.Single(Host.log, l => l.StartsWith("Questions check failed"));
		Assert.Equal(File.ReadAllText(Bundled), File.ReadAllText(device));
		Assert.False(PlayerPrefs.HasKey("QuestionsVersion"));
	}
}
