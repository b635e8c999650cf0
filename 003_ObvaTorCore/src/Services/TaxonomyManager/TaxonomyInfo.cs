using System;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    /// <summary>
    /// 	<para>This class represent a taxonomy.</para>
    /// </summary>
    public sealed class TaxonomyInfo
    {
        /// <summary>
        /// 	<para>Gets and set the taxonomy guid.</para>
        /// </summary>
        /// <value>A <see cref="Guid" /> value representing the taxonomy guid.</value>
        public Guid Id { get; set; }

        public Guid MultilingualId { get; set; }

        /// <summary>
        /// 	<para>Gets and set the taxonomy name.</para>
        /// </summary>
        /// <value>A <see cref="string" /> value representing the taxonomy name.</value>
        public string Name { get; set; }

        /// <summary>
        /// 	<para>Gets and set the taxonomy description.</para>
        /// </summary>
        /// <value>A <see cref="string" /> value representing the taxonomy description.</value>
        public string Description { get; set; }

        /// <summary>
        /// 	<para>Gets and set the taxonomy creation date.</para>
        /// </summary>
        /// <value>A <see cref="DateTime" /> value representing the taxonomy creation date.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// 	<para>Gets and set the taxonomy last modified date.</para>
        /// </summary>
        /// <value>A <see cref="DateTime" /> value representing the taxonomy last modified date.</value>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// 	<para>Gets and set the taxonomy active state.</para>
        /// </summary>
        /// <value>A <see cref="bool" /> value representing the taxonomy active state.</value>
        public bool Active { get; set; }

        /// <summary>
        /// 	<para>Gets or sets a boolean value indicating whether the taxonomy is licensed or not.</para>
        /// </summary>
        /// <value>
        ///     <c>true</c> if licensed; otherwise, <c>false</c>.
        /// </value>
        public bool Licenced { get; set; }
    }
}
