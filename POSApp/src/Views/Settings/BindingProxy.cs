/*
 * Holds any object in a Data dependency property; as a Freezable it can be declared as a resource
 * and expose that value to bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.Views.Settings
{
	[Export]
	public class BindingProxy : Freezable
	{
		protected override Freezable CreateInstanceCore()
		{
			return new BindingProxy();
		}

		public object Data
		{
			get { return (object)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));
	}
}
