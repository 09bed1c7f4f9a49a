using System;
using System.Collections;
using DataBase;


namespace NBC
{
	/// <summary>
	/// Summary description for NBC.
	/// </summary>
	public class classifier
	{
		/// <summary>
		/// Denotes the a priori probability P(V)=(n/s)
		/// </summary>
		protected double aPriori;

		public classifier(Database datain)
		{
			aPriori = 0.5;	
		}

		/// <summary>
		/// Calculates the conditional probability a-prior
		/// </summary>
		/// <param name="num_ainv">Number of items with attrib satisfied</param>
		/// <param name="num_v">Total number of items in Vj</param>
		/// <returns>The conditional probability a-prior P(ai|Vj)</returns>
		protected double condProb(int num_ainv,int num_v)
		{
			 // m-estimate with m = 3 and prior aPriori = 0.5, so an unseen attribute never zeroes
			 // the product. Example: 2 of 10 items gives (2+1.5)/13 ≈ 0.27; 0 of 0 gives 0.5.
			return (num_ainv+3*aPriori)/(num_v+3);
		}

		/// <summary>
		/// Returns the simple probability P(Vj) = (Vj/n)
		/// </summary>
		/// <param name="Vj">Vj lside value</param>
		/// <param name="population">Population or n</param>
		/// <returns></returns>
		protected double simpleProb(int Vj, int population)
		{
			// Integer inputs are cast first to avoid integer division; a zero population gives NaN
			// or infinity rather than an exception.
			return (double)Vj/population;
		}

		/// <summary>
		/// Naive Bayesian Classifier Algorithm
		/// </summary>
		/// <param name="num_ainv">Number of items with attrib satisfied</param>
		/// <param name="num_v">Total number of items in Vj</param>
		/// <param name="population">Total number of items</param>
		/// <returns></returns>
		protected int Bayes(int[][] num_ainv, int[] num_v, int population)
		{
			double product = 1;
			double[] std_pj = new double[num_v.Length];
			int pj_index = 0;
			int i = 0, mvj_index = 0;
			double mvj = 0;
			//basic algorithm... multiply all probabilities and elemenets
			foreach(int num_v_j in num_v)
			{
				foreach(int num_ainv_j in num_ainv[pj_index])
				{
					product *= condProb(num_ainv_j, num_v_j);	
				}
				std_pj[pj_index++] = product * simpleProb(num_v_j, population);
				// Reset so each class starts its product from 1.
				product = 1;
			}
			//now find the maximum of the standard values std_j
			for(i = 0;i < pj_index; i++)
			{
				// With <= a later class wins a tie, and since mvj starts at 0, all-zero scores
				// return the last index.
				if(mvj <= std_pj[i])
				{
					mvj = std_pj[i];
					mvj_index = i;
				}
			}
			return mvj_index;
		}

		/// <summary>
		/// Determines if an article has a certain like boundary 
		/// </summary>
		/// <param name="like_mag">Like Magnitude of Article</param>
		/// <param name="complex_mag">Degree of complexity of Article</param>
		/// <returns>True if like was within boundary</returns>
		public bool Like_Filter(int like_mag, int complex_mag,string CatID, Database data)
		{
			int[] num_v;
			int[][] num_ainv;
			// All counts are read under one lock so the liked and not-liked figures come from the
			// same database state.
			lock(data)
			{
				num_v = new int[]{data.NumLiked(), data.NumNotLiked()};
				num_ainv = new int[][]{new int[] {data.LikedAndAttrib("LikenessMagnitude",like_mag),
												   data.LikedAndAttrib("IsComplex",complex_mag),
												   data.LikedAndAttrib("CategoryID",CatID)},
										 new int[] {data.NotLikedAndAttrib("LikenessMagnitude",like_mag),
													   data.NotLikedAndAttrib("IsComplex",complex_mag),
													   data.NotLikedAndAttrib("CategoryID",CatID)
									 }};
				// Index 0 is the liked class, matching the order of num_v and num_ainv built
				// above.
				if(Bayes(num_ainv,num_v,data.TotalArticles())==0)//Liked the article given these attributes
					return true;
				//else it was not liked
				return false;
			}
		}

		public string ArticalCatagoryClassify(String[] words, Database data)
		{
			ArrayList[] WordsValues = new ArrayList[words.Length];
			ArrayList FinalValues = new ArrayList();
			bool exists = false;
			int temp_index = 0;
			CategoryValue temp;
			temp = new CategoryValue();
			int i;
			//get the probabilities of each word being in a certain category
			for(i = 0;i < words.Length; i++)
			{
				WordsValues [i] = this.WordCatagoryClassify(words[i], data);
			}
			//add up the probabilities
			foreach(ArrayList values in WordsValues)
			{
				// CategoryValue is a struct, so Add and the indexer store copies of temp; reusing
				// one temp across iterations does not alter entries already in FinalValues.
				foreach(CategoryValue value in values)
				{
					exists = false;
					foreach(CategoryValue finalvalue in FinalValues)
					{
						if(finalvalue.ID == value.ID)
						{
							temp.ID = value.ID;
							temp.Prob = finalvalue.Prob + value.Prob;
							temp_index = FinalValues.IndexOf(finalvalue);
							exists = true;
						}
					}
					//does it exist??
					if(!exists)
					{
						temp.ID = value.ID;
						temp.Prob = value.Prob;
						FinalValues.Add(temp);
					}
					else
					{
						FinalValues[temp_index] = temp;
					}
				}
			}
			//return the max
			{
				double max = 0;
				string id = "";
				
				foreach(CategoryValue val in FinalValues)
				{
					if(max <= val.Prob)
					{
						max = val.Prob;
						id = val.ID;
					}
				}
				//test for undefined
				if(max < 3)
					return "Undefined";
				return id; //return the max probability category ID
			}

		}

		private  ArrayList WordCatagoryClassify(string word,Database data)
		{
			ArrayList Words = new ArrayList();
			// Empty words are skipped and contribute no categories.
			if(word.Length >= 1)
			{
				ArrayList values;
				CategoryValue catval;
				int total_weight = 0;
				lock(data)
				{
					values= data.GetCategoryWeights(word);
				}
				foreach(CategoryWeight weighting in values)
				{
					// If all weights are zero, each Prob below becomes NaN.
					total_weight += weighting.Weight;
				}
				foreach(CategoryWeight weighting in values)
				{
					catval.Prob = simpleProb(weighting.Weight, total_weight);
					catval.ID = weighting.ID;
					Words.Add(catval);
				}

			}
			return Words;
		}

	}
/// <summary>
/// Structure used to return values from NBC
/// </summary>
	public struct CategoryValue
	{
		/// <summary>
		/// The ID of the category
		/// </summary>
		public string ID;
		/// <summary>
		/// the value of the calculation for this ID
		/// </summary>
		public double Prob;
	}
}
