/*
 * Keeps a news filter's learned data in two tables of a Jet database file: one row per seen
 * article and one per word, with the word's magnitude and its category weights. The constructor
 * opens the connection, loads both tables completely into one DataSet and sets up parameterized
 * commands that each adapter uses to write back added, changed and deleted rows. Each mutating
 * method edits the in-memory rows first and then, unless BatchUpdate is on, writes that table and
 * accepts its changes at once. With BatchUpdate on, changes pile up until the property is set back
 * to false or the finalizer runs.
 */
using System;
using System.Data;
using System.Data.OleDb;

using MELDEVIK.Frameworks;

namespace DataBase
{
	/// <summary>
	/// One category and its weight for a word, stored in the Words.Categories column as
	/// comma-terminated pairs.
	/// </summary>
	public struct CategoryWeight
	{
		public string ID;
		public int Weight;

	public CategoryWeight(string id, int weight)
		{
			ID = id;
			Weight = weight;
		}

		/// <summary>
		/// Produces the "id=weight" form that GetCategoryWeights parses back, e.g. ID "3" and
		/// Weight 7 give "3=7".
		/// </summary>
		public override string ToString()
		{
			return ID + "=" + Weight;
		}
	}
	/// <summary>
	/// A database for storing all the data required:
	/// What news articles we've already seen
	/// Whether we liked those articles or not
	/// What categories those articles belong to
	/// What words those articles have and their weights
	/// </summary>
	public class Database
	{
		private OleDbConnection database;
		private OleDbDataAdapter	wordAdapter,
									articleAdapter;
		private DataSet	dataset;
		private DataTable	wordTable,
							articleTable;

		/// <summary>
		/// While true, mutating methods leave changes in the DataSet instead of writing them.
		/// </summary>
		private bool batchUpdate;

		public bool BatchUpdate
		{
			get
			{
				return batchUpdate;
			}
			// Only the change from true to false flushes: Words then Articles are written, and
			// AcceptChanges comes last so rows are not marked unchanged before both writes ran.
			set
			{
				if(!value && batchUpdate)
				{
					this.wordAdapter.Update(dataset, "Words");
					this.articleAdapter.Update(dataset, "Articles");
					this.dataset.AcceptChanges();
				}
				this.batchUpdate = value;
			}
		}

		/// <summary>
		/// Rows.Count includes rows marked deleted but not yet written, so while batching it can be
		/// higher than what Select returns.
		/// </summary>
		public int NumWords
		{
			get
			{
				return this.wordTable.Rows.Count;
			}
		}

		public int NumArticles
		{
			get
			{
				return this.articleTable.Rows.Count;
			}
		}


		/// <summary>
		/// The connection string uses the Jet OLE DB provider and a file path relative to the
		/// process's working directory.
		/// </summary>
		public Database()
		{
			this.database = new OleDbConnection();
			this.database.ConnectionString ="Provider=Microsoft.Jet.OLEDB.4.0;Data source= ./words.jan";

			this.batchUpdate = false;

			// A failure while opening or loading is passed on to the caller, so no half set up
			// database is used.
			this.database.Open( );

			this.dataset = new DataSet();
			this.wordTable = new DataTable("Words");
			this.articleTable = new DataTable("Articles");

			this.wordAdapter = new OleDbDataAdapter( "SELECT * FROM Words", this.database);
			this.wordAdapter.TableMappings.Add("Words", "Words");
			// Fill runs with the plain SELECT before the SelectCommand is replaced below, so the
			// whole table is loaded.
			this.wordAdapter.Fill( this.wordTable );

			this.articleAdapter = new OleDbDataAdapter( "SELECT * FROM Articles", this.database);
			this.articleAdapter.TableMappings.Add("Articles", "Articles");
			this.articleAdapter.Fill( this.articleTable );

			// The DataTable names must match the names passed to Update(dataset, ...) and the
			// table mappings, or the adapters would not find their rows.
			this.dataset.Tables.Add(this.articleTable);
			this.dataset.Tables.Add(this.wordTable);



			// Create all the commands
			// Article Commands

			#region Article Commands

			// Select
			this.articleAdapter.SelectCommand = new OleDbCommand(
				"SELECT * FROM Articles WHERE ID = ?", this.database);
			// OleDb binds "?" markers by position, so in every command below the parameters must
			// be added in the same order as the markers; the last argument names the row column
			// each value comes from.
			this.articleAdapter.SelectCommand.Parameters.Add(
				"@ID", OleDbType.VarChar, 50, "ID");

			//Update
			this.articleAdapter.UpdateCommand = new OleDbCommand(
				"UPDATE Articles SET "
				+ "Liked = ?, "
				+ "LikenessMagnitude = ?, "
				+ "IsComplex = ?, "
				+ "CategoryID = ? "
				+ "WHERE ID = ?", this.database);
			this.articleAdapter.UpdateCommand.Parameters.Add(
				"@Liked", OleDbType.Integer, 10, "Liked");
			this.articleAdapter.UpdateCommand.Parameters.Add(
				"@LikenessMagnitude", OleDbType.Integer, 10, "LikenessMagnitude");
			this.articleAdapter.UpdateCommand.Parameters.Add(
				"@IsComplex", OleDbType.Integer, 10, "IsComplex");
			this.articleAdapter.UpdateCommand.Parameters.Add(
				"@CategoryID", OleDbType.VarChar, 10, "CategoryID");
			this.articleAdapter.UpdateCommand.Parameters.Add(
				"@ID", OleDbType.VarChar, 50, "ID");

			// Delete
			this.articleAdapter.DeleteCommand = new OleDbCommand(
				"DELETE FROM Articles WHERE ID = ?", this.database);
			this.articleAdapter.DeleteCommand.Parameters.Add(
				"@ID", OleDbType.VarChar, 50, "ID");

			// Insert
			this.articleAdapter.InsertCommand = new OleDbCommand(
				"INSERT INTO Articles(ID, Liked, LikenessMagnitude, IsComplex, CategoryID) VALUES (?, ?, ?, ?, ?)",
				this.database);
			this.articleAdapter.InsertCommand.Parameters.Add(
				"@ID", OleDbType.VarChar, 50, "ID");
			this.articleAdapter.InsertCommand.Parameters.Add(
				"@Liked", OleDbType.Integer, 10, "Liked");
			this.articleAdapter.InsertCommand.Parameters.Add(
				"@LikenessMagnitude", OleDbType.Integer, 10, "LikenessMagnitude");
			this.articleAdapter.InsertCommand.Parameters.Add(
				"@IsComplex", OleDbType.Integer, 10, "IsComplex");
			this.articleAdapter.InsertCommand.Parameters.Add(
				"@CategoryID", OleDbType.VarChar, 10, "CategoryID");



			#endregion

			// Word Commands
			#region Word Commands

			// Select
			this.wordAdapter.SelectCommand = new OleDbCommand(
				"SELECT * FROM Words WHERE Name = ?", this.database);
			this.wordAdapter.SelectCommand.Parameters.Add(
				"@Name", OleDbType.VarChar, 50, "Name");

			// Update
			this.wordAdapter.UpdateCommand = new OleDbCommand(
				"UPDATE Words SET "
				+ "Magnitude = ?, "
				+ "Categories = ? "
				+ " WHERE Name = ?", this.database);
			// Categories is a long text column because one word can carry many "id=weight," pairs.
			this.wordAdapter.UpdateCommand.Parameters.Add(
				"@Magnitude", OleDbType.Integer, 10, "Magnitude");
			this.wordAdapter.UpdateCommand.Parameters.Add(
				"@Categories", OleDbType.LongVarChar, 65255, "Categories");
			this.wordAdapter.UpdateCommand.Parameters.Add(
				"@Name", OleDbType.VarChar, 50, "Name");

			// Delete
			this.wordAdapter.DeleteCommand = new OleDbCommand(
				"DELETE FROM Words WHERE Name = ?", this.database);
			this.wordAdapter.DeleteCommand.Parameters.Add(
				"@Name", OleDbType.VarChar, 50, "Name");

			//insert
			this.wordAdapter.InsertCommand = new OleDbCommand(
				"INSERT INTO Words (Name, Magnitude, Categories) VALUES (?, ?, ?)",
				this.database);
			this.wordAdapter.InsertCommand.Parameters.Add(
				"@Name", OleDbType.VarChar, 50, "Name");
			this.wordAdapter.InsertCommand.Parameters.Add(
				"@Magnitude", OleDbType.Integer, 10, "Magnitude");
			this.wordAdapter.InsertCommand.Parameters.Add(
				"@Categories", OleDbType.LongVarChar, 65255, "Categories");



			#endregion

		}

		~Database()
		{
			// The finalizer flushes pending batched changes. The connection may already be
			// finalized, and the adapters are null if the constructor failed, so a failed flush is
			// dropped rather than ending the process.
			try
			{
				this.BatchUpdate = false;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal, e.g.
		/// "don't" becomes "don''t"; null passes through.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			if(value == null)
				return null;

			return value.Replace("'", "''");
		}

		/// <summary>
		/// Same count as NumArticles, including rows that are deleted but not yet written.
		/// </summary>
		public int TotalArticles()
		{
			return this.articleTable.Rows.Count;
		}

		public int NumLiked()
		{
			DataRow[] result = this.articleTable.Select("Liked = 1");

			return result.Length;
		}

		public int NumNotLiked()
		{
			DataRow[] result = this.articleTable.Select("Liked = 0");

			return result.Length;
		}

		/// <summary>
		/// An empty ID is ignored, and an article already present is not added again or changed.
		/// </summary>
		public void AddArticle(string ID, int Liked, int Mag, int Complex, string catID)
		{
			if(ID == "")
				return;

			if(!this.ArticleRead(ID))
			{
				DataRow newRow = this.articleTable.NewRow();
				newRow.BeginEdit();
				// The key stored is the text of the ID's hash code, not the ID itself, so every
				// lookup below must hash the same way before searching.
				newRow["ID"] = ID.GetHashCode().ToString();
				newRow["Liked"] = Liked;
				newRow["LikenessMagnitude"] = Mag;
				newRow["IsComplex"] = Complex;
				newRow["CategoryID"] = catID;
				newRow.EndEdit();

				this.articleTable.Rows.Add(newRow);

				if(!this.batchUpdate)
				{
					articleAdapter.Update(dataset, "Articles");
					articleTable.AcceptChanges();
				}
			}
		}

		/// <summary>
		/// attrib is a column name placed into the filter as is, while the value is compared as
		/// quoted text; e.g. ("CategoryID", 3) filters "Liked = 1 AND CategoryID = '3'".
		/// </summary>
		public int LikedAndAttrib (string attrib, object val)
		{
			DataRow[] result;
			result = this.articleTable.Select("Liked = 1 AND " + attrib + " = '" + EscapeFilterValue(val.ToString()) + "'");

			return result.Length;
		}

		/// <summary>
		/// Mirror of LikedAndAttrib for articles with Liked = 0.
		/// </summary>
		public int NotLikedAndAttrib (string attrib, object val)
		{
			DataRow[] result;
			result = this.articleTable.Select("Liked = 0 AND " + attrib + " = '" + EscapeFilterValue(val.ToString()) + "'");

			return result.Length;
		}

		/**
		 * Checks whether an article has already been read
		 *
		 */
		public bool ArticleRead(string word)
		{
			// The hash text holds only digits and a possible minus sign, so it needs no quote
			// escaping.
			DataRow[] result = this.articleTable.Select("ID = '" + word.GetHashCode().ToString() + "'");

			if(result == null || result.Length == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Returns null when the article is unknown or its CategoryID is not a string.
		/// </summary>
		public string ArticleCategory(string art)
		{
			DataRow[] result = this.articleTable.Select("ID = '" + art.GetHashCode().ToString() + "'");

			if(result == null || result.Length == 0)
				return null;

			return result[0]["CategoryID"] as string;
		}

		/// <summary>
		/// Returns false without any write when no article has this hashed ID.
		/// </summary>
		public bool ChangeArticleCategory(string art, string id)
		{
			DataRow[] result = this.articleTable.Select("ID = '" + art.GetHashCode().ToString() + "'");

			if(result == null || result.Length == 0)
				return false;

			// While batching is on, the change is written when BatchUpdate is turned off.
			result[0]["CategoryID"] = id;

			if(!this.batchUpdate)
			{
				articleAdapter.Update(dataset, "Articles");
				articleTable.AcceptChanges();
			}

			return true;
		}

		/// <summary>
		/// Returns a word's magnitude, adding the word if it is not known yet
		/// </summary>
		public int FindWord(string word)
		{
			// An empty word is neither looked up nor added and counts as magnitude 0.
			if(word == "")
				return 0;

			DataRow[] result = wordTable.Select("Name = '" + EscapeFilterValue(word) + "'");

			if(result != null && result.Length > 0)
				return (int)result[0]["Magnitude"];
			else
			{
				// A new word starts with magnitude 0 and no categories, the same value that is
				// returned for it.
				DataRow newRow = wordTable.NewRow();

				newRow.BeginEdit();
				newRow["Name"] = word;
				newRow["Magnitude"] = 0;
				newRow["Categories"] = "";
				newRow.EndEdit();

				wordTable.Rows.Add(newRow);

				if(!this.batchUpdate)
				{
					wordAdapter.Update(dataset, "Words");
					wordTable.AcceptChanges();
				}

				return 0;
			}
		}

		/// <summary>
		/// Updates a word with a new magnitude
		/// </summary>
		public void ModifyMag(string word, int learnRate)
		{
			// Adds learnRate to every row with this name; e.g. magnitude 3 and learnRate -2 give
			// 1. If the word is unknown nothing changes, yet the table is still written when not
			// batching.
			DataRow[] result = wordTable.Select("Name = '" + EscapeFilterValue(word) + "'");

			for(int i = 0; i < result.Length; ++i)
			{
				result[i]["Magnitude"] = (int)result[i]["Magnitude"] + learnRate;
			}

			if(!this.batchUpdate)
			{
				wordAdapter.Update(dataset, "Words");
				wordTable.AcceptChanges();
			}
		}

		/// <summary>
		/// Updates the complexity threshold in the database
		/// </summary>
		public void UpdateComplexThreshold(int newVal)
		{
			// The threshold lives in the Magnitude of a reserved row in the Words table; if that
			// row is absent nothing happens. The edit is only in memory and is written by the next
			// Words update.
			DataRow[] result = wordTable.Select("Name = '42complexitythreshold42'");

			if(result != null && result.Length > 0)
			{
				result[0]["Magnitude"] = newVal;
			}
		}

		/// <summary>
		/// Gets categories based on a word
		/// </summary>
		public System.Collections.ArrayList GetCategoryWeights(string word)
		{
			System.Collections.ArrayList	categoryWeights;
			System.Text.StringBuilder		id,
											weight;

			// Empty words and unknown words both yield an empty list.
			if(word.Length == 0)
				return new System.Collections.ArrayList(0);

			id = new System.Text.StringBuilder();
			weight = new System.Text.StringBuilder();

			DataRow[] result = wordTable.Select("Name = '" + EscapeFilterValue(word) + "'");

			if(result == null || result.Length == 0)
				return new System.Collections.ArrayList(0);

			string categories = result[0]["Categories"] as string;

			CategoryWeight cw;

			categoryWeights = new System.Collections.ArrayList();

			bool equalRead = false;

			// Parses pairs that each end with a comma: "a=3,b=5," gives (a,3) and (b,5). Text
			// after the last comma is dropped, and a pair with no digits after "=" makes
			// Int32.Parse throw.
			foreach(char c in categories)
			{
				if(c == ',')
				{
					//we're moving on, we can add to the array list
					equalRead = false;
					cw = new CategoryWeight(id.ToString(), Int32.Parse(weight.ToString()));
					categoryWeights.Add(cw);

					id.Remove(0, id.Length);
					weight.Remove(0, weight.Length);
				}
				else if(c == '=')
				{
					//the rest are the weights not the ids
					equalRead = true;
				}
				else
				{
					if(equalRead)
					{
						//we have an = so the rest are numbers
						weight.Append(c);
					}
					else
					{
						//we are in the id
						id.Append(c);
					}
				}
			}

			return categoryWeights;
		}

		/// <summary>
		/// Put the inputted category in the word
		/// </summary>
		public void SetWordCategory(string word, System.Collections.ArrayList categories)
		{
			if(word == "")
				return;

			DataRow[] result = this.wordTable.Select("Name = '" + EscapeFilterValue(word) + "'");

			if(result != null && result.Length > 0)
			{
				System.Text.StringBuilder final = new System.Text.StringBuilder();

				// Each item is cast to CategoryWeight, so any other element type throws here. The
				// result has a trailing comma, which GetCategoryWeights needs to read the last
				// pair; an empty list stores "".
				foreach(CategoryWeight cw in categories)
				{
					final.Append(cw.ToString() + ",");
				}

				// Every row matching the name gets the same string.
				foreach(DataRow row in result)
				{
					row.BeginEdit();
					row["Categories"] = final.ToString();
					row.EndEdit();
				}

				if(!this.batchUpdate)
				{
					this.wordAdapter.Update(dataset, "Words");
					this.wordTable.AcceptChanges();
				}
			}
		}

		//this resets all word magnitudes and removes all articles
		public void ClearDataBase()
		{
			// The maximum is one step per word and per article plus 250 for the writes, which the
			// 150, 80 and 20 increments below use up; e.g. 20 words and 10 articles give 280.
			Progress.ShowProgress(0, this.NumArticles+ this.NumWords+ 250, "Removing all article filtering");
			System.Threading.Thread.Sleep(100);

			DataRow[] rows = wordTable.Select();

			foreach(DataRow row in rows)
			{
				row.BeginEdit();
				row["Magnitude"] = 0;
				row.EndEdit();

				Progress.Increment(1);
			}

			// Resets the threshold to 6 after zeroing, since the loop above set the reserved row's
			// Magnitude to 0 as well.
			this.UpdateComplexThreshold(6);

			rows = this.articleTable.Select();

			foreach(DataRow row in rows)
			{
				row.BeginEdit();
				row.Delete();
				row.EndEdit();
				Progress.Increment(1);
			}

			if(!this.batchUpdate)
			{
				this.wordAdapter.Update(dataset, "Words");
				// While batching, these writes and their 250 progress steps are skipped and the
				// form closes short of its maximum.
				Progress.Increment(150);
				this.articleAdapter.Update(dataset, "Articles");
				Progress.Increment(80);
				this.dataset.AcceptChanges();
				Progress.Increment(20);
			}

			Progress.CloseForm();

		}

		//this is called when the deep cleaning function is called
		public void DeepClean()
		{
			Progress.ShowProgress(0, this.NumArticles + this.NumWords + 250, "Removing ALL filtering and categorizing");
			System.Threading.Thread.Sleep(100);

			DataRow[] rows = wordTable.Select();

			foreach(DataRow row in rows)
			{
				row.BeginEdit();

				// The reserved threshold row is kept so UpdateComplexThreshold below still has a
				// row to set.
				if((string)row["Name"] != "42complexitythreshold42")
				{
					row.Delete();
				}

				row.EndEdit();

				Progress.Increment(1);
			}

			this.UpdateComplexThreshold(6);

			rows = this.articleTable.Select();

			foreach(DataRow row in rows)
			{
				row.BeginEdit();
				row.Delete();
				row.EndEdit();
				Progress.Increment(1);
			}

			if(!this.batchUpdate)
			{
				// Deleted rows are removed from the file by the adapters' DeleteCommands here;
				// AcceptChanges then drops them from the DataSet.
				this.wordAdapter.Update(dataset, "Words");
				Progress.Increment(150);
				this.articleAdapter.Update(dataset, "Articles");
				Progress.Increment(80);
				this.dataset.AcceptChanges();
				Progress.Increment(20);
			}

			Progress.CloseForm();
		}
	}
}
