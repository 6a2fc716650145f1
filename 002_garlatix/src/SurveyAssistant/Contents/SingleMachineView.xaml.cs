/*
 * Builds the toolbar for a single-machine view from a XAML resource dictionary. A label, a machine
 * combo box and a refresh button are looked up by key and added to the inherited ToolBar in that
 * order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace garlatix.SurveyAssistant.Contents {
    public class SingleMachineView : BaseView {
        public SingleMachineView( BaseViewModel viewmodel )
            : base( viewmodel ) {

            // コントローラ列挙リスト
            ResourceDictionary resource = new ResourceDictionary();
            resource.Source = new Uri( @"/SurveyAssistant;component/Contents/SingleMachineView/SingleMachineViewToolbarItems.xaml", UriKind.Relative );
            var machineList = resource[ "TargetMachineCB" ] as ComboBox;

            var label = resource[ "CBLabel" ] as Label;
            var refreshButton = resource[ "RefreshButton" ] as Button;

            var labelAlt = label.Content as string;
            if( !string.IsNullOrEmpty( labelAlt ) ) {
                // 何番目の文字がアクセスキーかをアンダーバー付けた番目から読み取る
                var index = labelAlt.IndexOf( '_' );
                // アンダーバーの次の文字だけを取り出す
                var accessKey = labelAlt.Substring( index + 1, 1 );
                AccessKeyManager.Register( accessKey, machineList );
                // Pressing the registered access key moves keyboard focus to the combo box.
                AccessKeyManager.AddAccessKeyPressedHandler( machineList, ( s, evt ) => {
                    machineList.Focus();
                } );
            }

            ToolBar.Items.Add( label );
            ToolBar.Items.Add( machineList );
            ToolBar.Items.Add( refreshButton );
        }
    }
}
