/*
 * Stores script rows, indexes them by id, and returns the rows of a single episode by taking the
 * hundreds part of each row's range.
 */
using System;
using System.Collections.Generic;

namespace DorteRia
{
	[Serializable]
	public class Table_script : Table_Base
	{
		public List<Table_scriptRow> listscriptRow	= null;		// 엑셀 테이블
		public Dictionary<int, Table_scriptRow> dicscriptRow = null; // 매니져

		public Table_script() { }
		public void Reflection()
		{
			dicscriptRow = new Dictionary<int, Table_scriptRow>();
			
			for (int i = 0; i < listscriptRow.Count; ++i)
			{
				Table_scriptRow _data = listscriptRow[i];
				if (dicscriptRow.ContainsKey(_data.id) == true)
				{
					Debug.LogError("[scriptRow] class have same id = " + _data.id); 
					throw new Exception("[scriptRow] class have same id = " + _data.id);
				}
				dicscriptRow[_data.id] = _data;
			}
		}

		public void SetReference() 
		{      
		}

		/// <summary>
		/// Relies on rows sorted by range: it skips rows of lower episodes and stops at the first
		/// higher one, so a row placed out of order is missed. With ranges 101, 102, 201 and
		/// episode 1, it returns the first two rows; an episode with no rows gives an empty list.
		/// </summary>
		public List<Table_scriptRow> GetAllScriptByEpisode( int episodeID_ )
		{
			int listCount = listscriptRow.Count;
			int episode = 0;
			List<Table_scriptRow> result = new List<Table_scriptRow>();

			for( int i = 0; i < listCount; i++ )
			{
				// * ex.) 101 / 100 = 1, 102/100 = 1 ... 115/100 = 1
				episode = (int) ( listscriptRow[i].range / 100f );
				// 스크립트 리스트는 에피소드 별로 정리되어 있기 때문에,
				// 해당 에피소드 ID와 일치하지 않으면 스킵, 일치하면 리스트에 추가
				if( episode < episodeID_ )
					continue;
				else if( episode > episodeID_ )
					break;

				result.Add( listscriptRow[i] );
				}

			return result;
		}

	}
}
