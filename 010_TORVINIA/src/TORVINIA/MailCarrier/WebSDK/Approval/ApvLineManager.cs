using System;
using System.Collections.Generic;
using System.Xml;

namespace TORVINIA.MailCarrier.WebSDK.Approval
{
	/// <summary>
	/// An approval line kept as XML: &lt;apvline&gt;&lt;person key step rights caption name
	/// department duid /&gt;…&lt;/apvline&gt;. Step 1 holds the writer; each further step its
	/// approver and the persons added to it. ApvLineData lists the entries by step.
	/// </summary>
	[Serializable]
	public class ApvLineManager
	{
		private List<ApvLinePerson> _persons = new List<ApvLinePerson>();

		public ApvLineManager()
		{
		}

		/// <summary>Reads the line from its XML; empty or unreadable XML gives an empty line.</summary>
		public ApvLineManager(string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException)
			{
				return;
			}
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("person"))
			{
				ApvLinePerson p = new ApvLinePerson();
				p.Key = new Guid(e.GetAttribute("key"));
				p.StepNo = int.Parse(e.GetAttribute("step"));
				p.AppRight = (ApprovalPerson.AppRights)int.Parse(e.GetAttribute("rights"));
				p.Caption = e.GetAttribute("caption");
				p.Name = e.GetAttribute("name");
				p.Department = e.GetAttribute("department");
				p.DuId = e.GetAttribute("duid") == "" ? Guid.Empty : new Guid(e.GetAttribute("duid"));
				_persons.Add(p);
			}
		}

		public List<ApvLinePerson> ApvLineData
		{
			get
			{
				List<ApvLinePerson> list = new List<ApvLinePerson>(_persons);
				list.Sort((a, b) => a.StepNo != b.StepNo ? a.StepNo.CompareTo(b.StepNo) : a.AppRight.CompareTo(b.AppRight));
				return list;
			}
		}

		/// <summary>Makes step 1 the writer's, with this caption.</summary>
		public void SetWriter(string caption, string department, Guid duId)
		{
			_persons.RemoveAll(p => p.StepNo == 1);
			_persons.Add(new ApvLinePerson { Key = Guid.NewGuid(), StepNo = 1, AppRight = ApprovalPerson.AppRights.Writer,
				Caption = caption, Name = "", Department = department, DuId = duId });
		}

		/// <summary>A new last step with one approver.</summary>
		public void AddApvLine()
		{
			AddPerson(LastStep + 1, ApprovalPerson.AppRights.Approver);
		}

		/// <summary>Removes the last step, but never the writer's.</summary>
		public void DeleteApvLine()
		{
			int last = LastStep;
			if (last > 1)
				_persons.RemoveAll(p => p.StepNo == last);
		}

		public void AddPerson(int stepNo, ApprovalPerson.AppRights appRight)
		{
			_persons.Add(new ApvLinePerson { Key = Guid.NewGuid(), StepNo = stepNo, AppRight = appRight,
				Caption = "", Name = "", Department = "", DuId = Guid.Empty });
		}

		public void Remove(Guid key)
		{
			_persons.RemoveAll(p => p.Key == key);
		}

		public void SetName(string key, string caption)
		{
			ApvLinePerson p = Find(key);
			if (p != null)
				p.Caption = caption;
		}

		public void SetPerson(string key, string name, string department, string duId)
		{
			ApvLinePerson p = Find(key);
			if (p == null)
				return;
			p.Name = name;
			p.Department = department;
			p.DuId = new Guid(duId);
		}

		public string GetXml()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("apvline");
			doc.AppendChild(root);
			foreach (ApvLinePerson p in ApvLineData)
			{
				XmlElement e = doc.CreateElement("person");
				e.SetAttribute("key", p.Key.ToString());
				e.SetAttribute("step", p.StepNo.ToString());
				e.SetAttribute("rights", ((int)p.AppRight).ToString());
				e.SetAttribute("caption", p.Caption);
				e.SetAttribute("name", p.Name);
				e.SetAttribute("department", p.Department);
				e.SetAttribute("duid", p.DuId.ToString());
				root.AppendChild(e);
			}
			return doc.OuterXml;
		}

		private int LastStep
		{
			get
			{
				int last = 0;
				foreach (ApvLinePerson p in _persons)
					last = Math.Max(last, p.StepNo);
				return last;
			}
		}

		private ApvLinePerson Find(string key)
		{
			return _persons.Find(p => p.Key.ToString() == key);
		}
	}
}
