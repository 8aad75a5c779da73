/*
 * Builds a Graph API field expression as a tree in which each node renders its name, an optional
 * .limit(n), and its children inside .fields(...). A nameless root renders only its comma-joined
 * children, so a root with likes holding name and id gives "likes.fields(name,id)".
 */
using System.Text;
using System.Collections.Generic;

namespace PluginObject.FacebookHelper {
	public class APIField {
		
		private string name = string.Empty;
		private int limit;
		private List<APIField> apis;
		
		public APIField(string name = "") {
			this.name = name;
			apis = new List<APIField>();
		}
		
		/// <summary>
		/// Returns this node so calls can be chained; a limit of 0 means no limit is written.
		/// </summary>
		public APIField addLimit(int limit) {
			this.limit = limit;
			return this;
		}
		
		public void removeLimit() {
			this.limit = 0;
		}
		
		public APIField addAPIField(string fieldName) {
			APIField newapi = new APIField(fieldName);
			apis.Add(newapi);
			return newapi;
		}
		
		public void removeAPIField(int idx) {
			apis.RemoveAt(idx);
		}
		
		public override string ToString() {
	
			StringBuilder sb = new StringBuilder();
			
			if(name != string.Empty) {
				sb.Append(name);
			}
				
			if(limit != 0) {
				sb.Append(".limit(").Append(limit.ToString()).Append(")");
			}
			
			if(apis.Count > 0) {
				if(name != string.Empty) {
					sb.Append(".fields(");
				}
				
				for(int i = 0; i < apis.Count; i++) {
					sb.Append(apis[i].ToString());
					if(i < apis.Count - 1) {
						sb.Append(",");
					}
				}
				
				if(name != string.Empty) {
					sb.Append(")");
				}
			}
			
			return sb.ToString();
		}
		
		
	}
}
