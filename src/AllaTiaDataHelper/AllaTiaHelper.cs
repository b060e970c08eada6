/*
 * Loads quiz questions from the XML file at DHPathName and turns each quotation question into a
 * true/false or four-option item. The wrong names come from other persons in the same pool. It
 * then serves one randomly drawn question at a time. The read-only properties forward to that
 * current question. Assigning Response scores the question against Answer and appends a reduced
 * copy to AllaTiaAnswers, which SaveAnswersToFile writes to DHPathName2. Callers set DHPathName,
 * call LoadXmlData, then call GetQuestion before touching any question property. IsEncrypted is
 * false here, so reads and writes go through the plain XmlSerializer methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;
using UnityEngine;
namespace AllaTiaDataHelper
{
    /// <summary>
    /// One record type serves both as a question (Question, Option, Answer, Person) and as an
    /// answer entry (Response, IsCorrect, CreationDate). XmlSerializer writes the public Option
    /// field as well as the properties.
    /// </summary>
    [Serializable]
    public class AllaTiaData
    {
        public int ID { get; set; }
        public Guid SerialID { get; set; }
        public int? ItemType { get; set; }
        public int? Team { get; set; }
        /// <summary>
        /// Names the quoted person. Questions are grouped by this exact string to build the
        /// distractor pool, while distractor filtering compares it ignoring case.
        /// </summary>
        public string Person { get; set; }
        public string Question { get; set; }
        /// <summary>
        /// Four answer slots, cleared on every load; true/false items fill only the first two and
        /// leave the rest null.
        /// </summary>
        public string[] Option = new string[4];
        /// <summary>
        /// Zero-based index into Option; Response is compared to it by value.
        /// </summary>
        public int? Answer { get; set; }
        public int? Response { get; set; }
        public string Source { get; set; }
        public DateTime? CreationDate { get; set; }
        public bool? IsEnabled { get; set; }
        public bool? IsCorrect { get; set; }
    }
    /// <summary>
    /// One entry per distinct Person in the loaded pool, with Count holding how many questions name
    /// that person; Count lets distractors be picked among persons of similar frequency.
    /// </summary>
    public class Persons
    {
        public string Person { get; set; }
        public int Count { get; set; }
    }
    public class AllaTiaHelper
    {
        /// <summary>
        /// The current question is a reference into AllaTiaQuestions, so setting Response also
        /// marks the loaded question itself. It is null until GetQuestion finds a match.
        /// </summary>
        private AllaTiaData _DHQuestion;
        /// <summary>
        /// Path read by LoadXmlData; DHPathName2 below is the path SaveAnswersToFile overwrites.
        /// </summary>
        public string DHPathName = string.Empty;
        public string DHPathName2 = string.Empty;
        private List<AllaTiaData> AllaTiaQuestions = new List<AllaTiaData>();
        /// <summary>
        /// Gains one entry per accepted response, in answer order.
        /// </summary>
        public List<AllaTiaData> AllaTiaAnswers = new List<AllaTiaData>();
        private static bool IsEncrypted = false;
        private static string DX_KEY = "1234";
        /// <summary>
        /// Shared by all instances and by the static option builders.
        /// </summary>
        private static System.Random _random = new System.Random();
        private static string _DHQFileName = "DHQuestions.xml";
        private static string _DHAFileName = string.Empty;

        /// <summary>
        /// A response is accepted only once per question: after a value is stored, later sets are
        /// ignored, so the first answer decides IsCorrect and only one answer record is pushed.
        /// </summary>
        public int? Response
        {
            get { return _DHQuestion.Response; }
            set
            {
                if (!_DHQuestion.Response.HasValue)
                {
                    // Assigning null leaves Response without a value, so a record with no response
                    // is pushed and the next assignment is still accepted.
                    _DHQuestion.IsCorrect = (_DHQuestion.Answer == value);
                    _DHQuestion.Response = value;
                    // Runs after Response is stored because PushAnswer copies _DHQuestion.Response
                    // into the new record.
                    PushAnswer();
                }
            }
        }

        private Guid SerialID { get { return _DHQuestion.SerialID; } }
        private int? ItemType { get { return _DHQuestion.ItemType; } }
        private int? Team { get { return _DHQuestion.Team; } }
        private string Person { get { return _DHQuestion.Person; } }
        private DateTime? CreationDate { get { return _DHQuestion.CreationDate; } }
        private bool? IsEnabled { get { return _DHQuestion.IsEnabled; } }
        public int ID { get { return _DHQuestion.ID; } }
        public int? Answer { get { return _DHQuestion.Answer; } }
        public bool? IsCorrect { get { return _DHQuestion.IsCorrect; } }
        public string Question { get { return _DHQuestion.Question; } }
        public string[] Option { get { return _DHQuestion.Option; } }
        public string Source { get { return _DHQuestion.Source; } }

        /// <summary>
        /// Replaces the whole question list and rebuilds every option set, so responses marked on
        /// the earlier question objects no longer apply.
        /// </summary>
        public void LoadXmlData()
        {
            try
            {
                LoadAllaTiaQuestions();

            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Null draws from all types; otherwise the enum is cast to int? so it can be matched
        /// against ItemType.
        /// </summary>
        public void GetQuestion(ItemTypeEnum? questionType = null)
        {
            LoadRandomQuestion(questionType == null ? null : (int?)questionType);
        }

        /// <summary>
        /// Writes the whole AllaTiaAnswers list, replacing any existing file at DHPathName2 rather
        /// than appending to it.
        /// </summary>
        public void SaveAnswersToFile(int? score = null)
        {
            try
            {
                if (IsEncrypted)
                {
                    WriteEncryptFile(AllaTiaAnswers, DHPathName2);
                }
                else
                {
                    WriteXMLFile(AllaTiaAnswers, DHPathName2);
                }
            }
            catch (Exception ex) { throw ex; }
        }



        private void LoadAllaTiaQuestions()
        {
            try
            {
                if (IsEncrypted)
                {
                    AllaTiaQuestions = (List<AllaTiaData>)ReadEncryptXml(AllaTiaQuestions, DHPathName);
                }
                else
                {
                    // A missing file makes ReadXMLFile return null; the empty list keeps
                    // PopulatePersonsToQuestion and the later draw from working on null.
                    AllaTiaQuestions = (List<AllaTiaData>)ReadXMLFile(AllaTiaQuestions, DHPathName) ?? new List<AllaTiaData>();
                }

                // Must follow the load, since distractors are drawn from the full set of persons
                // just read.
                PopulatePersonsToQuestion();


            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Reads into AllaTiaAnswers from DHPathName; on the plain path an absent file stores null.
        /// </summary>
        private void LoadAllaTiaAnswers()
        {
            try
            {
                if (IsEncrypted)
                {
                    AllaTiaAnswers = (List<AllaTiaData>)ReadEncryptXml(AllaTiaAnswers, DHPathName);
                }
                else
                {
                    AllaTiaAnswers = (List<AllaTiaData>)ReadXMLFile(AllaTiaAnswers, DHPathName);
                }


            }
            catch (Exception ex) { throw ex; }
        }

        private void PopulatePersonsToQuestion()
        {

            // Grouping is case-sensitive on the exact Person string; for example, a pool with 12
            // questions for one person and 3 for another yields two entries with counts 12 and 3.
            var personsPick = AllaTiaQuestions.GroupBy(p => p.Person)
                                               .Select(g => new Persons
                                               {
                                                   Person = g.Key,
                                                   Count = g.Count()
                                               }).ToList();

            foreach (AllaTiaData item in AllaTiaQuestions)
            {
                // Clearing first matters because GetRandomOptionPerson excludes names already in
                // Option, so leftover values from the file would narrow the candidates; non-quote
                // items end with all four slots null.
                for (int i = 0; i < item.Option.Length; i++)
                {
                    item.Option[i] = null;
                }


                // Only quotation items get options and a new Answer; other types keep the Answer
                // read from the file.
                switch (item.ItemType)
                {
                    case (int)ItemTypeEnum.QUOTE:
                        PopulateOptionsForQuotations(personsPick, item);
                        break;
                    default:
                        break;
                }
            }
        }



        private static void PopulateOptionsForQuotations(List<Persons> _peoplePicks, AllaTiaData question)
        {
            // Next(3) gives 0, 1 or 2, so a true/false item comes out one time in three and a
            // four-option item two times in three.
            int _ranOption = _random.Next(3);
            if (_ranOption == 0)
            {
                question.Option[0] = "True";
                question.Option[1] = "False";
                // 0 shows the real person, so "True" is correct; 1 shows a distractor, so "False"
                // is correct.
                question.Answer = _random.Next(2);
                string _person;
                if (question.Answer == 0)
                {
                    _person = question.Person.Trim();
                }
                else
                {
                    _person = GetRandomOptionPerson(_peoplePicks, question);
                }


                // The prefix is written onto the loaded object, so it appears once per load; each
                // LoadXmlData rereads the plain text from the file.
                question.Question = "[QUOTATION] - " + _person + "\r\n" + question.Question.Trim();

            }
            else
            {
                question.Question = "[QUOTATION]\r\n" + question.Question.Trim();
                // The three other slots get distinct wrong names, then the chosen slot gets the real
                // person, so the wrong names stay unique.
                int _ranOptNumber = _random.Next(4);
                for (int i = 0; i < question.Option.Length; i++)
                {
                    if (i != _ranOptNumber) question.Option[i] = GetRandomOptionPerson(_peoplePicks, question);
                }
                question.Option[_ranOptNumber] = question.Person.ToString();
                question.Answer = _ranOptNumber;
            }
        }

        /// <summary>
        /// Returns one name, neither the question's own person nor any name already in Option,
        /// drawn from persons whose question count is near that person's count. The window widens
        /// from ±5 to ±10 to ±15, and then to everyone, while it yields three or fewer names. For a
        /// count of 20 the first window is 15..25. With nobody else left the list is empty and
        /// indexing throws, so a four-option item needs at least three other distinct persons in
        /// the pool.
        /// </summary>
        private static string GetRandomOptionPerson(List<Persons> _peoplePicks, AllaTiaData question)
        {
            // Single holds because the groups were built from the same pool, so exactly one entry
            // has this exact Person.
            var _count = _peoplePicks.Where(p => p.Person == question.Person).Select(p => p.Count).Single();

            var _persons = _peoplePicks.Where(p => p.Count >= _count - 5 && p.Count <= _count + 5)
                                                  .Where(p => !string.Equals(p.Person, question.Person, StringComparison.OrdinalIgnoreCase))
                                                  .Where(p => !string.Equals(p.Person, question.Option[0], StringComparison.OrdinalIgnoreCase))
                                                  .Where(p => !string.Equals(p.Person, question.Option[1], StringComparison.OrdinalIgnoreCase))
                                                  .Where(p => !string.Equals(p.Person, question.Option[2], StringComparison.OrdinalIgnoreCase))
                                                  .Where(p => !string.Equals(p.Person, question.Option[3], StringComparison.OrdinalIgnoreCase))
                                                  .Select(p => p.Person).ToList();
            // Three or fewer candidates counts as too few, so widening goes on until at least four
            // remain or the last, unbounded filter runs.
            if (_persons.Count <= 3)
            {
                _persons = _peoplePicks.Where(p => p.Count >= _count - 10 && p.Count <= _count + 10)
                                       .Where(p => !string.Equals(p.Person, question.Person, StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[0], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[1], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[2], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[3], StringComparison.OrdinalIgnoreCase))
                                       .Select(p => p.Person).ToList();

            }
            if (_persons.Count <= 3)
            {
                _persons = _peoplePicks.Where(p => p.Count >= _count - 15 && p.Count <= _count + 15)
                                       .Where(p => !string.Equals(p.Person, question.Person, StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[0], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[1], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[2], StringComparison.OrdinalIgnoreCase))
                                       .Where(p => !string.Equals(p.Person, question.Option[3], StringComparison.OrdinalIgnoreCase))
                                       .Select(p => p.Person).ToList();

            }
            if (_persons.Count <= 3)
            {
                _persons = _peoplePicks.Where(p => !string.Equals(p.Person, question.Person, StringComparison.OrdinalIgnoreCase))
                                     .Where(p => !string.Equals(p.Person, question.Option[0], StringComparison.OrdinalIgnoreCase))
                                     .Where(p => !string.Equals(p.Person, question.Option[1], StringComparison.OrdinalIgnoreCase))
                                     .Where(p => !string.Equals(p.Person, question.Option[2], StringComparison.OrdinalIgnoreCase))
                                     .Where(p => !string.Equals(p.Person, question.Option[3], StringComparison.OrdinalIgnoreCase))
                                     .Select(p => p.Person).ToList();
            }
            // Next(n) returns 0..n-1, a uniform choice among the candidates.
            int _ranOption = _random.Next(_persons.Count);
            return _persons[_ranOption].ToString();
        }

        private void LoadRandomQuestion(int? questionType = null)
        {

            // Only questions of the asked type are drawn. With an empty pool, or none of that type,
            // the current question becomes null and every question property then throws.
            var _questions = AllaTiaQuestions == null ? null : AllaTiaQuestions.Where(q => questionType == null || q.ItemType == questionType).ToList();
            if (_questions == null || _questions.Count == 0)
            {
                _DHQuestion = null;
                return;
            }


            try
            {
                // Nothing is removed from the pool, so the same question can be drawn again;
                // because its Response stays set, a second answer to it is ignored.
                var index = _random.Next(_questions.Count);
                _DHQuestion = _questions[index];
            }
            catch (Exception ex) { throw ex; }
        }

        private void PushAnswer()
        {
            // The record keeps identity, type, team and response plus the local time of answering,
            // but not Answer, IsCorrect, Person or the question text.
            AllaTiaData _DHAnswer = new AllaTiaData
            {
                ID = _DHQuestion.ID,
                SerialID = _DHQuestion.SerialID,
                ItemType = _DHQuestion.ItemType,
                Team = _DHQuestion.Team,
                Response = _DHQuestion.Response,
                CreationDate = DateTime.Now,
            };
            // LoadAllaTiaAnswers can leave the list null when no answer file exists.
            if (AllaTiaAnswers == null)
            {
                AllaTiaAnswers = new List<AllaTiaData>();
            }
            AllaTiaAnswers.Add(_DHAnswer);
        }

        /// <summary>
        /// Returns the object's XML as a string. The stream is rewound before XmlDocument.Load
        /// because Serialize leaves the position at the end.
        /// </summary>
        public string CreateXmlString(object xmlObject)
        {
            try
            {

                var _doc = new XmlDocument();
                //serialize: Create an XmlSerializer for the type of the object to serialized
                var _xs = new XmlSerializer(xmlObject.GetType());
                using (var _ms = new MemoryStream())
                {
                    try
                    {
                        _xs.Serialize(_ms, xmlObject);
                        _ms.Position = 0;
                        _doc.Load(_ms);
                        return _doc.InnerXml;
                    }
                    catch { throw; }
                    finally { _ms.Close(); }


                }
            }
            catch (Exception ex) { throw ex; }

        }

        /// <summary>
        /// The xmlObject argument only supplies the type to deserialize into; the result is a new
        /// object built from XMLString, not the argument filled in. XmlResolver is null so no
        /// external DTDs or entities are fetched.
        /// </summary>
        public object CreateObjectFromXml(string XMLString, object xmlObject)
        {
            try
            {
                var _xs = new XmlSerializer(xmlObject.GetType());
                using (var _ms = new MemoryStream())
                {
                    try
                    {
                        _xs.Serialize(_ms, xmlObject);
                        xmlObject = _xs.Deserialize(XmlReader.Create(new StringReader(XMLString), new XmlReaderSettings { XmlResolver = null }));
                        return xmlObject;
                    }
                    catch (Exception ex) { throw ex; }
                    finally { _ms.Close(); }

                }
            }
            catch (Exception ex) { throw ex; }

        }

        /// <summary>
        /// File.Create truncates an existing file; a null fileName falls back to DHPathName2.
        /// </summary>
        private void WriteXMLFile(object XmlObject, string fileName = null)
        {
            try
            {
                var XS = new XmlSerializer(XmlObject.GetType());
                var _Path = fileName != null ? fileName : DHPathName2;
                using (var FS = File.Create(_Path))
                {
                    try
                    {
                        XS.Serialize(FS, XmlObject);
                    }
                    catch (InvalidOperationException ex) { throw ex; }
                    finally { FS.Close(); }
                }

            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// The runtime type of xmlObject selects what is deserialized. It returns null when the
        /// file does not exist, and a null fileName falls back to DHPathName.
        /// </summary>
        private object ReadXMLFile(object xmlObject, string fileName = null)
        {
            var _Path = fileName != null ? fileName : DHPathName;
            if (File.Exists(_Path))
            {
                try
                {

                    var XS = new XmlSerializer(xmlObject.GetType());
                    using (var _FS = File.OpenRead(_Path))
                    {
                        try
                        {
                            return XS.Deserialize(XmlReader.Create(_FS, new XmlReaderSettings { XmlResolver = null }));
                        }
                        catch (Exception ex) { throw ex; }
                        finally { _FS.Close(); }
                    }

                }
                catch (Exception ex) { throw ex; }
            }
            else
            {
                return null;
            }

        }

        private void WriteEncryptFile(object xmlObject, string fileName = null)
        {
            try
            {
                var _path = fileName == null ? DHPathName2 : fileName;
                using (var stream = GetEncryptedXmlStream(_path))
                {
                    try
                    {
                        // The serializer type is fixed to List<AllaTiaData>, so xmlObject must be
                        // that type.
                        XmlSerializer xs = new XmlSerializer(typeof(List<AllaTiaData>));
                        xs.Serialize(stream, xmlObject);
                    }
                    catch (Exception ex) { throw ex; }
                    finally { stream.Close(); }
                }
            }
            catch (Exception ex) { throw ex; }

        }

        private object ReadEncryptXml(object xmlObject, string fileName = null)
        {
            try
            {
                var _path = fileName == null ? DHPathName : fileName;
                using (var _stream = GetDecryptedXmlStream(_path))
                {
                    try
                    {
                        // Deserializes into the runtime type of xmlObject.
                        XmlSerializer serializer = new XmlSerializer(xmlObject.GetType());
                        return serializer.Deserialize(_stream);
                    }
                    catch (Exception ex) { throw ex; }
                    finally { _stream.Close(); }
                }
            }
            catch (Exception ex) { throw ex; }
        }

        private Stream GetEncryptedXmlStream(string fileName = null)
        {
            try
            {
                var _path = fileName == null ? DHPathName : fileName;
                return null;


            }
            catch (Exception ex) { throw ex; }




        }

        private Stream GetDecryptedXmlStream(string fileName = null)
        {
            var tempFile = Application.persistentDataPath + "/HDQuestions3decrypted.xml";
            Debug.Log("Path File for decode: " + fileName);
            Debug.Log("File for decode can be read: " + File.GetAttributes(DHPathName));
            try
            {
                using (var FS2 = new FileStream(DHPathName2, FileMode.Open, FileAccess.Read))
                {
                    using (Stream sw = new FileStream(tempFile, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        sw.Position = 0;

                    }
                }
                return null;

            }
            catch (Exception ex) { throw ex; }


        }

    }
}
