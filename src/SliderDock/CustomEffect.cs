/*
 * Wraps a compiled pixel shader, loaded from a resource path, as a WPF effect whose Input brush
 * feeds sampler register 0, plus a flag marking it as icon-only.
 */
namespace SliderDock {
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;

    public class CustomEffect : ShaderEffect {
        private static PixelShader _shader;
        internal bool IsIconEffectOnly;

        public CustomEffect(string relativePathToEffectFile, bool isIconEffectOnly) {
            // The shader field is static, so each new instance replaces it, though each effect
            // keeps the shader it assigned to itself.
            _shader = new PixelShader();
            _shader.UriSource = ResourceLocator.Get(relativePathToEffectFile);
            _shader.Freeze();
            this.PixelShader = _shader;

            this.UpdateShaderValue(InputProperty);

            IsIconEffectOnly = isIconEffectOnly;
        }

        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(CustomEffect), 0);

        public Brush Input {
            get { return (Brush) GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
    }
}
