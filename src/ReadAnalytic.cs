/*
 * Editor context-menu tool that sums analytics counts by tag. Read parses each IN line into a
 * message with user and event counts. Write then reads the TAGS file and, for each tag line, adds
 * up the counts of every message whose text contains that tag. Each total is written as a
 * "tag,users,events" line to the OUT file.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class ReadAnalytic : MonoBehaviour {
	private const string RootName = "/_NoInProject_/_help_info_";
	private const string INAnalytic = "/IN_AnalyticInfo.txt";
	private const string OUTAnalytic = "/OUT_AnalyticInfo.txt";
	private const string TAGSAnalytic = "/TAGS_AnalyticInfo.txt";

	[ContextMenu("Read")]
	void Read() {
		string str = OpenFile(Application.dataPath + RootName + INAnalytic);
		Reading(str);
	}

	string OpenFile(string path) {
		string read = string.Empty;
		using(StreamReader sr = new StreamReader(path)) {
			read = sr.ReadToEnd();
		}
		return read;
	}

	void Reading(string fullSTR) {
		if(string.IsNullOrEmpty(fullSTR)) {
			Debug.LogError("Строка пустая");
			return;
		}

		string[] whole = fullSTR.Replace("\r", string.Empty).Split('\n');
		string[] parts;
		List<Node> nodeList = new List<Node>(10000);
		foreach(string _ in whole) {
			if(string.IsNullOrEmpty(_)) {
				continue;
			}
			parts = _.Split(',');
			if(parts.Length < 3) {
				Debug.LogError(_ + " is bad");
			}
			else {
				// Drops the last and then the first character of each count field, so a quoted
				// "12" becomes 12.
				parts[1] = parts[1].Substring(0, parts[1].Length - 1);
				parts[1] = parts[1].Substring(1, parts[1].Length - 1);

				parts[2] = parts[2].Substring(0, parts[2].Length - 1);
				parts[2] = parts[2].Substring(1, parts[2].Length - 1);

				int users;
				// Rows whose counts do not parse are skipped without logging.
				if(!int.TryParse(parts[1], out users)) {
					continue;
				}
				int events;
				if(!int.TryParse(parts[2], out events)) {
					continue;
				}

				nodeList.Add(new Node() {msg = parts[0], users = users, events = events});
			}
		}
		Write(nodeList);
	}

	void Write(List<Node> list) {
		string tagsStr = OpenFile(Application.dataPath + RootName + TAGSAnalytic);
		string[] whole = tagsStr.Replace("\r", string.Empty).Split('\n');
		StringBuilder sb = new StringBuilder(10000);

		// FileMode.Truncate empties the existing OUT file and throws if it does not exist.
		using(FileStream fs = new FileStream(Application.dataPath + RootName + OUTAnalytic, FileMode.Truncate)) {
			foreach(string _ in whole) {
				string check = _;
				if(string.IsNullOrEmpty(check)) {
					continue;
				}
				
				char ch = check[check.Length - 1];
				// Text from "[@]" onward is cut off, and only the rest is matched.
				int leng = check.IndexOf("[@]");

				if(leng > -1) {
					check = check.Substring(0, leng);
				}

				Node node, prev;
				// prev holds this tag's totals. A message that matches several tags adds to each
				// of them.
				prev = node = new Node() {msg = check};
	
				for(int i = 0;i < list.Count;i++) {
					node = list[i];
					if(node.msg.IndexOf(check) > -1) {
						prev.users += list[i].users;
						prev.events += list[i].events;
					}
				}
				
				sb.Append(prev.msg).Append(',')
				.Append(prev.users).Append(',')
				.Append(prev.events).Append('\n');
			}
			
			byte[] output = Encoding.UTF8.GetBytes(sb.ToString());
			fs.Write(output, 0, output.Length);
		}
	}

	private struct Node {
		public string msg;
		public int users;
		public int events;
	}
}
