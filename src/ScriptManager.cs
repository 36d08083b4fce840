/*
 * Plays episode and furniture dialogue scripts one step at a time on a UIScriptBoard. Initialize
 * must supply the board first. PlayScript picks a script list from spec data by type, substitutes
 * the user's name, shows the first line and switches the lobby UI into script mode. PlayNextStep
 * advances until the list runs out. FinishScript then records episode start or end progress,
 * leaves script mode, notifies the lobby and resets the playback state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorteRia
{
    public class ScriptManager : SingletonForGameObject<ScriptManager>
    {
        ScriptSpecData _stSpecData;

        E_ScriptType _currentType;

        List<ScriptInfo> _currentPlayingScript;

        int _currentScriptStep;
        int _totalScriptCount;
        int _currentEpisodeID;

        UIScriptBoard _scriptBoard;

        public bool isOnPlaying;

        public void Initialize(UIScriptBoard board_)
        {
            _scriptBoard = board_;

            isOnPlaying = false;
        }

        /// <summary>
        /// furnitureID_ is used only for BUY_FURNITURE.
        /// </summary>
        public void PlayScript(E_ScriptType stType_, int episodeID_, int furnitureID_ = 0)
        {
            _currentType = stType_;
            _currentEpisodeID = episodeID_;
            _currentScriptStep = 0;

            isOnPlaying = true;

            EpisodeScript episodeScript;

            episodeScript = DataManager.Instance.GetSpecData().scriptSpecData.GetEpisodeScript(episodeID_);

            switch (_currentType)
            {
                case E_ScriptType.EPI_START:
                    _currentPlayingScript = episodeScript.startScriptList;
                    break;
                case E_ScriptType.EPI_END:
                    _currentPlayingScript = episodeScript.endScriptList;
                    break;
                case E_ScriptType.BUY_FURNITURE:
                    _currentPlayingScript = episodeScript.GetFurnitureScript(furnitureID_);
                    break;
                default:
                    break;
            }

            // The name substitution writes the new text back into each ScriptInfo of the list
            // taken from the spec data.
            _totalScriptCount = _currentPlayingScript.Count;
            for (int i = 0; i < _totalScriptCount; i++)
            {
                _currentPlayingScript[i].script = _currentPlayingScript[i].script.Replace("Jennifer", DataManager.Instance.GetUserData().basicUserData.name);
            }

            // An empty list finishes at once, so the lobby still receives OnFinishScript.
            if (_totalScriptCount > 0)
            {
                _scriptBoard.PrepareFirstScript(_currentPlayingScript[_currentScriptStep]);
                LobbyUIManager.Instance.SetScriptMode(true);
            }
            else
            {
                FinishScript();
            }
        }

        public void PlayNextStep()
        {
            // Step 0 is the line shown by PrepareFirstScript; with 3 lines, the first two calls
            // show steps 1 and 2, and the third call finishes.
            _currentScriptStep++;

            if (_currentScriptStep < _totalScriptCount)
            {
                _scriptBoard.SetScript(_currentPlayingScript[_currentScriptStep], false);
            }
            else
            {
                FinishScript();
            }
        }

        public void FinishScript()
        {
            isOnPlaying = false;

            // Only episode start and end scripts record trailer progress, with true for start and
            // false for end; furniture scripts record nothing.
            if (_currentType == E_ScriptType.EPI_START)
		    {
                DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(_currentEpisodeID).FinishScript(true);
            }
            else if (_currentType == E_ScriptType.EPI_END)
            {
                DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(_currentEpisodeID).FinishScript(false);
            }

            _scriptBoard.FinishScript();
            LobbyUIManager.Instance.SetScriptMode(false);
            Lobby.Instance.OnFinishScript(_currentType);

            // The playback fields are cleared last, after the board, the lobby UI and the lobby
            // have been told.
            _currentPlayingScript = null;
            _currentScriptStep = 0;
            _currentType = E_ScriptType.NONE;
            _currentEpisodeID = 0;
        }
    }

}
