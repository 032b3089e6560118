<?xml version="1.0" encoding="utf-8"?>
<!-- The Protec reports: each line with its fields, child lines nested below their parent. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/Report">
    <html><head><title><xsl:value-of select="@title" /></title></head>
      <body><h1><xsl:value-of select="@title" /></h1><xsl:apply-templates select="Line" /></body></html>
  </xsl:template>
  <xsl:template match="Line">
    <div class="{@rowset}">
      <p><xsl:for-each select="Field"><b><xsl:value-of select="@name" />: </b><xsl:value-of select="." /><xsl:text> </xsl:text></xsl:for-each></p>
      <blockquote><xsl:apply-templates select="Line" /></blockquote>
    </div>
  </xsl:template>
</xsl:stylesheet>
