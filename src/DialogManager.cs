/*
 * Thin wrapper over PlatformDialog that opens native message boxes with one or two buttons and
 * turns their button callbacks into a single caller delegate. Each method sets the button labels
 * first and then shows the dialog; the overloads that take a title otherwise behave the same.
 */
using UnityEngine;
using System;

namespace DorteRia
{
    public class DialogManager : Singleton<DialogManager>
    {

        #region public method
        public void ShowTwoButton( string strMessage_, Action<bool> del = null, string strLeftButton_ = "Canel", string strRightButton_ = "OK" )
        {
            // The labels are set before Show so that the dialog opened next uses them.
            PlatformDialog.SetButtonLabel( strLeftButton_, strRightButton_ );
            // The first callback reports false to del and the second reports true; when del is
            // null, both callbacks do nothing.
            PlatformDialog.Show( strMessage_, PlatformDialog.Type.OKCancel,
                () =>
                {
                    if ( null != del )
                        del( false );
                },
                () =>
                {
                    if ( null != del )
                        del( true );
                }
            );
        }

        public void ShowTwoButton( string strTitle_, string strMessage_, Action<bool> del = null, string strLeftButton_ = "Canel", string strRightButton_ = "OK" )
        {
            PlatformDialog.SetButtonLabel( strLeftButton_, strRightButton_ );
            PlatformDialog.Show( strTitle_, strMessage_, PlatformDialog.Type.OKCancel,
                () =>
                {
                    if ( null != del )
                        del( false );
                },
                () =>
                {
                    if ( null != del )
                        del( true );
                } );
        }

        public void ShowOneButton( string strMessage_, Action del = null, string strButton_ = "OK" )
        {
            // SubmitOnly uses a single label, so the second label and the second callback are
            // passed as null.
            PlatformDialog.SetButtonLabel(strButton_, null);
            PlatformDialog.Show( strMessage_, PlatformDialog.Type.SubmitOnly,
                () =>
                {
                    if( null != del )
                        del();
                }, null );
        }

        public void ShowOneButton(string strTitle_, string strMessage_, Action del = null, string strButton_ = "OK") {
            PlatformDialog.SetButtonLabel(strButton_, null);
            PlatformDialog.Show(strTitle_, strMessage_, PlatformDialog.Type.SubmitOnly,
                () => {
                    if( del != null)
                        del();
                }, null);
        }
        #endregion public method
    }
}
